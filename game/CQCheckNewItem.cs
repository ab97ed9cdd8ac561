/*
 * Shows lockGo when any index from 0 to count inclusive has saveKey1+index saved but not
 * saveKey2+index, or saveKey3+index saved but not saveKey4+index, and hides it otherwise. The
 * check reruns on Start and on each OnEnable so it follows the saved data.
 */
using UnityEngine;

public class CQCheckNewItem : MonoBehaviour
{
    public string saveKey1;
    public string saveKey2;
    public string saveKey3;
    public string saveKey4;
    public int count;
    public GameObject lockGo;

    private void Start()
    {
        CheckNew();
    }
    private void OnEnable()
    {
        CheckNew();
    }
    public void CheckNew()
    {
        lockGo.SetActive(false);
        for (int i = 0; i <= count; i++)
        {
            if ((CQ.checkKeyExist(saveKey1 + i) && !CQ.checkKeyExist(saveKey2 + i)) || (CQ.checkKeyExist(saveKey3 + i) && !CQ.checkKeyExist(saveKey4 + i)))
            {
                lockGo.SetActive(true);
                return;
            }
        }
    }
}
