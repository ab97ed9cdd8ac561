/*
 * Counts its own enables and shows the count as "n/6" in tt. On the sixth enable it activates
 * afterthing and endThing and completes endThing's NodeCompleteAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class TongJiShuZhi : MonoBehaviour
{
    public Text tt;
    private int count = 0;
    public GameObject afterthing;
    public GameObject endThing;
    void OnEnable()
    {
        count+=1;
        this.tt.text = count.ToString()+"/6";
        if (count == 6)
        {
            afterthing.SetActive(true);
            endThing.SetActive(true);
            endThing.GetComponent<NodeCompleteAction>().OnComplete();
        }
    }
}
