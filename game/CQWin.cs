/*
 * Win action. OnComplete acts only while BagCon.duseDieOrWin is false: it stops BagCon control,
 * plays acs[2], and saves the end and star unlock flags. It then hides the panels and calls
 * gsm.Win. The first clear of a level also saves a cleared flag and advances the saved level
 * unlock progress. If duseDieOrWin is true at completion, isOk stays true, and Update retries
 * OnComplete after StartDelay once that flag turns false.
 */
using UnityEngine;
using Zenject;

public class CQWin : NodeCompleteAction
{
    [Inject]
    private SQLHandler _sh;


    [Inject]
    private GameSceneManager gsm;

    [Inject]
    private LevelManager lm;

    /// <summary>
    /// Stays true only when a completion hit duseDieOrWin; the win branch resets it.
    /// </summary>
    bool isOk;
    public int tujianIndex;
    public int starIndex;

    public override string GetTypeName()
    {
        return "沙雕系/胜利";
    }
    public override void OnComplete()
    {
        isOk = true;
        BagCon.instance.isCon = false;
        if (BagCon.instance.duseDieOrWin == false)
        {

            SoundController.instance.PlaySoundEffect(SoundController.instance.acs[2],false,1);
            CQ.SaveGameDic("endislock" + tujianIndex, 1);
            CQ.SaveGameDic("starislock" + starIndex, 1);
            isOk= false;
            BagCon.instance.WinOrDieHidePanel();
            gsm.Win(tujianIndex);
            FinishActing = true;
            if (!CQ.checkKeyExist("level" + lm.nowlevel + "Cleared"))
            {
                CQ.SaveGameDic("level" + lm.nowlevel + "Cleared", 1);

                unLockLevel();
            }
        }
        FinishActing = true;
    }

    void unLockLevel()
    {
        // The value 0 gets special handling below: the first clear marks levels 2, 3 and 4 as new
        // and sets progress to 3.
        int l = CQ.LoadGameData("nowlockLevel");


            if (l == 0)
            {
            CQ.SaveGameDic("LevelNewCheck" + 2, 1);
            CQ.SaveGameDic("LevelNewCheck" + 3, 1);
            CQ.SaveGameDic("LevelNewCheck" + 4, 1);
            CQ.SaveGameDic("nowlockLevel", 3);
            return;
            }


        if (CQ.LoadGameData("nowlockLevel") != 23)
        {
            // For example, progress 5 becomes 6, and the next line reads it back to mark
            // LevelNewCheck7.
            CQ.SaveGameDic("nowlockLevel", CQ.LoadGameData("nowlockLevel") + 1);
            CQ.SaveGameDic("LevelNewCheck" + (CQ.LoadGameData("nowlockLevel") + 1), 1);
        }
        else
        {
            // At progress 23, moving on needs all 67 star flags, 0 through 66, saved as 1; any
            // missing one leaves progress unchanged.
            for (int i = 0; i <= 66; i++)
            {
                bool s = (CQ.LoadGameData("starislock" + i, 0) == 1) ? true : false;

                Debug.Log(s);
                if (!s)
                {
                    return;
                }
            }
            CQ.SaveGameDic("nowlockLevel", 24);
            CQ.SaveGameDic("LevelNewCheck" + 25, 1);
            return;
        }

      

        
    }


    private void Update()
    {
        if (isOk && BagCon.instance.duseDieOrWin == false)
        {
            isOk=false;
            // Cleared first so Update schedules only one delayed OnComplete.
            Invoke("OnComplete", StartDelay);
        }
    }
}
