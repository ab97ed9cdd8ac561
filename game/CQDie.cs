/*
 * Node action for a failed ending that records the ending and star as unlocked, may advance the
 * level counter and hides the bag and move controls. It then passes tujianIndex to
 * GameSceneManager.Die. While BagCon.duseDieOrWin is true it does none of this; Update polls every
 * frame until the flag clears, then reruns OnComplete after StartDelay.
 */
using UnityEngine;
using Zenject;
public class CQDie : NodeCompleteAction
{
    [Inject]
    SQLHandler _sh;
    [Inject]
    GameSceneManager gsm;
    bool isOk = false;
    public int tujianIndex;
    public int starIndex;
    public override string GetTypeName()
    {
        return "沙雕系/失败";
    }
    public override void OnComplete()
    {
        isOk = true;
        BagCon.instance.isCon = false;
        if (!BagCon.instance.duseDieOrWin)
        {
            SoundController.instance.PlaySoundEffect(SoundController.instance.acs[3], false, 1);
            CQ.SaveGameDic("endislock" + tujianIndex, 1);
            CQ.SaveGameDic("starislock" + starIndex, 1);
            // At counter 23 it moves to 24 only when all 67 star flags, starislock0 to
            // starislock66, equal 1; the loop stops at the first one that does not.
            if (CQ.LoadGameData("nowlockLevel") == 23)
            {
                bool check = true;
                for (int j = 0; j <= 66; j++)
                {
                    check = CQ.LoadGameData("starislock" + j, 0) == 1;
                    Debug.Log(check);
                    if (!check)
                    {
                        break;
                    }
                }
                if (check)
                {
                    CQ.SaveGameDic("nowlockLevel", 24);
                    CQ.SaveGameDic("LevelNewCheck" + 25, 1);
                }
            }
            isOk = false;
            print("失败");
            CQ.SaveGameDic("LevelNewCheck" + 25, 1);
            BagCon.instance.WinOrDieHidePanel();
            gsm.Die(tujianIndex);
            FinishActing = true;
        }
        FinishActing = true;
    }
    private void Update()
    {
        if (isOk)
        {
            print("死亡被堵塞");
            if (BagCon.instance.duseDieOrWin == false)
            {
                isOk = false;
                Invoke("OnComplete", StartDelay);
            }
        }
    }

}
