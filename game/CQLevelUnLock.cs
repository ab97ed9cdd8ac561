/*
 * Styles the child buttons for levels start to end from the saved counter nowlockLevel, where
 * child i stands for level start+i. Levels up to the counter, and the one right after it, are
 * bright and clickable; later ones are grey and unclickable. checkCleared then picks which of each
 * button's children 2 and 3 to show from the star and new-level flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class CQLevelUnLock : MonoBehaviour
{
    public int start;
    public int end;
    public int nowIndex;
    public int endLevel;
    public Sprite Level25UnlockImage;
    public const string newCheckTitle = "LevelNewCheck";
    private void OnEnable()
    {
        // A missing counter is created as 0 and saved, so a fresh save opens only the first level.
        if (CQ.checkKeyExist("nowlockLevel"))
        {
            nowIndex = CQ.LoadGameData("nowlockLevel");
        }
        else
        {
            CQ.SaveGameDic("nowlockLevel", 0);
            nowIndex = 0;
        }
        // At 25 every button gets full colour and clicks, with child 2 shown and children 1 and 3
        // hidden, without calling checkCleared.
        if (nowIndex == 25)
        {
            //完成之 通关
            foreach (Transform child in transform)
            {
                child.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                child.GetComponent<Image>().raycastTarget = true;
                child.GetChild(1).gameObject.SetActive(false);
                child.GetChild(2).gameObject.SetActive(true);
                child.GetChild(3).gameObject.SetActive(false);
                // Only the group starting at level 21 swaps child 4's sprite, which is level 25
                // under the start+i mapping.
                if (start == 21)
                {
                    transform.GetChild(4).GetComponent<Image>().sprite = Level25UnlockImage;
                }
            }
        }
        else
        {
            // Example: with start 1, end 5, counter 2 and endLevel outside the range, levels 1 and
            // 2 show as cleared, 3 is open, and 4 and 5 are grey.
            for (int i = 0; i < end - start + 1; i++)
            {
                // endLevel is opened only when it is exactly the next level; in any other state
                // its button is left as it was.
                if (start + i == endLevel)
                {
                    if (start + i == (nowIndex + 1))
                    {
                        print(start + i);
                        transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        transform.GetChild(i).GetComponent<Image>().raycastTarget = true;
                        transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
                        checkCleared(i);
                    }
                }
                else if (start + i > (nowIndex + 1))
                {

                    print(start + i);
                    transform.GetChild(i).GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1);
                    transform.GetChild(i).GetComponent<Image>().raycastTarget = false;
                    transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
                    transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                    transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
                }
                else if (start + i == (nowIndex + 1))
                {
                    print(start + i);
                    print("解锁");
                    transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    transform.GetChild(i).GetComponent<Image>().raycastTarget = true;
                    transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
                    checkCleared(i);
                }
                else if (start + i <= nowIndex)
                {
                    print(start + i);
                    print("已过关");
                    transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    transform.GetChild(i).GetComponent<Image>().raycastTarget = true;
                    transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
                    checkCleared(i);
                }
            }
        }

    }
    /// <summary>
    /// Every level passed in needs an entry in SelectPageManager.LevelCollectionDic, because a
    /// missing key throws.
    /// </summary>
    void checkCleared(int i)
    {
        var checkLevelArray = SelectPageManager.LevelCollectionDic[start + i];
        bool check = true;
        // A LevelNewCheck flag takes priority and shows child 3 even if stars are missing;
        // otherwise child 2 shows only when every star listed for the level is unlocked.
        bool check2 = CQ.LoadGameData(newCheckTitle + (start + i), 0) == 1;
        foreach (var item in checkLevelArray)
        {
            if (CQ.LoadGameData("starislock" + item, 0) == 0 && check)
            {
                check = false;
            }
        }
        if (check2)
        {
            transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
            transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
        }
        else if (check)
        {
            transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
            transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
            transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
        }
        // Level 25 takes Level25UnlockImage whenever it reaches this check.
        if ((start + i) == 25)
        {
            transform.GetChild(i).GetComponent<Image>().sprite = Level25UnlockImage;
        }
    }
}
