/*
 * Each enable adds 0.1 to jd's fill amount and, once it reads exactly 1, activates afterthing.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
public class JinDuTiao : MonoBehaviour
{
    public Image jd;
    public GameObject afterthing;
    private void OnEnable()
    {
     
        jd.fillAmount += 0.1f;
        if (jd.fillAmount==1)
        {
            Debug.Log("00000000000000");
            afterthing.SetActive(true);
        }
 
    }
}
