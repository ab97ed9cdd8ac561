/*
 * Forces a win with Win(0), then passes nowlockLevel and 25 to CQ.SaveGameDic.
 */
using UnityEngine;
using Zenject;

public class ForceWinScript : MonoBehaviour
{
    [Inject]
    GameSceneManager _gsm;

    public void WinGame() {

        _gsm.Win(0);
        CQ.SaveGameDic("nowlockLevel", 25);
    }
}
