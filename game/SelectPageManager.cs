/*
 * Fills in and shows the select page for one level index. LevelCollectionDic lists the star ids of
 * each index. InitSelectPage hides fixed children and shows the star group named after that list's
 * length. It turns on each star's first child when the saved data for its id equals 1 and writes
 * the localized number. It then passes the index to the load button on child 3 and activates the
 * page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectPageManager : MonoBehaviour
{
    public MultiLanguageText Level;

    /// <summary>
    /// Keys are not in order, and 25 has no ids. InitSelectPage skips the star lookup for 25, and
    /// any index absent here throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, List<int>> LevelCollectionDic = new Dictionary<int, List<int>>()
    {
        {1, new List<int>() { 0, 1, 2 }},
        {2, new List<int>() { 3, 4, 5}},
        {3, new List<int>() { 6, 7, 8}},
        {4, new List<int>() { 9, 10, 11}},
        {5, new List<int>() { 12, 13, 14}},
        {6, new List<int>() { 15, 16, 17}},
        {7, new List<int>() { 18, 19}},
        {8, new List<int>() { 20, 21, 22, 65}},
        {9, new List<int>() { 23, 24}},
        {12, new List<int>() { 27, 28}},
        {10, new List<int>() { 25, 26}},
        {15, new List<int>() { 36, 37, 38}},
        {16, new List<int>() { 39, 40, 66}},
        {17, new List<int>() { 41, 42}},
        {18, new List<int>() { 43, 44, 45, 46}},
        {11, new List<int>() { 29, 62, 63, 64}},
        {21, new List<int>() { 53, 54, 55}},
        {19, new List<int>() { 47, 48, 49}},
        {13, new List<int>() { 30, 31, 32}},
        {14, new List<int>() { 33, 34, 35 }},
        {20, new List<int>() { 50, 51, 52 }},
        {22, new List<int>() { 56, 57, 58, 59}},
        {23, new List<int>() { 60 }},
        {24, new List<int>() { 61 }},
        {25, new List<int>() { }}
    };

    private int LevelIndex;
    public void InitSelectPage(int levelIndex)
    {
        
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(7).gameObject.SetActive(false);
        
        if (levelIndex != 25)
        {
            // Example: index 8 has four ids, so Stars4 is shown, and its children 0 to 3 read the
            // keys starislock20, starislock21, starislock22 and starislock65.
            var starsGroup = transform.Find("Stars" + (LevelCollectionDic[levelIndex].Count)).gameObject;
            starsGroup.SetActive(true);
            for (int i = 0; i < LevelCollectionDic[levelIndex].Count; i++)
            {
                starsGroup.transform.GetChild(i).GetChild(0).gameObject.SetActive(CQ.LoadGameData("starislock" + LevelCollectionDic[levelIndex][i]) == 1);
            }
        }
    
        LevelIndex = levelIndex;
        transform.GetChild(6).GetComponent<Text>().text = Level.Text.Replace("*", levelIndex.ToString());
        this.transform.GetChild(3).GetComponent<LoadLevelSceneAction>().levelId = levelIndex;
        gameObject.SetActive(true);
    }
}
