/*
 * Holds the shared sprite and text tables for items and endings, plus a static string-to-int save
 * dictionary stored with Easy Save (ES3) under the key GameSaveDic. Awake loads the dictionary and
 * each SaveGameDic call writes the whole dictionary back. The Load and checkKeyExist helpers read
 * only the in-memory copy.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using Lean.Touch;
[ExecuteInEditMode]
public class CQ : MonoBehaviour
{
    public static CQ instance;
    public Sprite[] items;
    public Sprite[] ends;
    public TextAsset itemts;
    public string[] iteminfo;
    public TextAsset endts;
    public string[] endInfo;
    private static Dictionary<string, int> GameTempSaveDic = new Dictionary<string, int>();
    void Awake()
    {
        // Falls back to an empty dictionary when nothing is saved yet, replacing the static one.
        GameTempSaveDic = ES3.Load("GameSaveDic", new Dictionary<string, int>());
        instance = this;
    }
    private void OnEnable()
    {
       instance = this;
    }
    void Start()
    {
        if (!Application.isEditor)
        {
            // Outside the editor the object survives scene loads, so instance stays valid.
            DontDestroyOnLoad(gameObject);
        }
        instance = this;
        // Each line of the text asset becomes one entry that GetItemIndexSpriteIndex parses as an
        // integer; for example, a line "5" at index 2 gives 5.
        iteminfo = itemts.text.Split('\n');
        endInfo = endts.text.Split('\n');
    }
    public int GetItemIndexSpriteIndex(int index)
    {
        return int.Parse(iteminfo[index]);
    }
    public int GetEndIndexSpriteIndex(int index)
    {
        return int.Parse(endInfo[index]);
    }
    public static void SaveGameDic(string key, int value)
    {
        GameTempSaveDic[key] = value;
        ES3.Save("GameSaveDic", GameTempSaveDic);
    }
    /// <summary>
    /// A missing key reads as 0; the overload below returns the given default instead.
    /// </summary>
    public static int LoadGameData(string key)
    {
        if (GameTempSaveDic.ContainsKey(key))
        {
            return GameTempSaveDic[key];
        }
        else
        {
            return 0;
        }
    }
    public static int LoadGameData(string key, int defaltValue)
    {
        if (GameTempSaveDic.ContainsKey(key))
        {
            return GameTempSaveDic[key];
        }
        else
        {
            return defaltValue;
        }
    }
    public static bool checkKeyExist(string key)
    {
        return GameTempSaveDic.ContainsKey(key);
    }
}
