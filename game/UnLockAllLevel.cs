/*
 * Stores 24 as "nowlockLevel", then toggles SelectRoot off and on so its enable logic runs again.
 */
using UnityEngine;
using Zenject;

public class UnLockAllLevel : MonoBehaviour
{
    public GameObject SelectRoot;
    public int lockLevelNumber;
    
    public void OnLockAllLevel()
    {
        CQ.SaveGameDic("nowlockLevel", 24);
        SelectRoot.SetActive(false);
        SelectRoot.SetActive(true);
    }
}
