/*
 * On enable, fills a localised template with the current level number, replacing each '*' (level 7
 * puts 7 there), and hides an optional Text child. It also locates the level select and WinOrDie
 * panels by fixed positions under UICanvas. The level shown at enable is kept so that OnDisable
 * acts on that level, not on whatever LevelManager holds later. Levels 5, 10 and 15 call showPJ;
 * levels 8 and 18 call showRemoveAdsCheap.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Ubiquity.Extensions;
using System;

public class InitLevelDataManager : MonoBehaviour
{
    [Inject] LevelManager _lm;
    [Inject] GameSceneManager _gsm;
    float startTime;
    int shownLevel;
    GameObject SelectLevel;
    GameObject WinOrDiePanel;

    private void OnEnable()
    {
        string str = Resources.Load<MultiLanguageText>("Materials/MultiMat/Others/第几关").Text;
        shownLevel = _lm.nowlevel;
        str = str.Replace("*", _lm.nowlevel.ToString());
        transform.Find("LevelImage").Find("BackImage").Find("Text").GetComponent<Text>().text = str;
        transform.Find("Text")?.gameObject.SetActive(false);
        SelectLevel = GameObject.Find("UICanvas").transform.GetChild(1).GetChild(0).gameObject;
        WinOrDiePanel = SelectLevel.transform.parent.GetChild(1).Find("WinOrDie").gameObject;
        startTime = Time.time;
        Observable.FromCoroutine(CountingTime).Subscribe(__ =>
        {
        });
    }

    IEnumerator CountingTime()
    {
        // Completes once either the level select or the WinOrDie panel becomes active.
        yield return new WaitUntil(() => SelectLevel.activeSelf || WinOrDiePanel.activeSelf);
    }
    private void OnDisable()
    {
        if (shownLevel == 5 || shownLevel == 10 || shownLevel == 15)
            GameSceneManager.instance.showPJ();
        if (shownLevel == 8 || shownLevel == 18)
            GameSceneManager.instance.showRemoveAdsCheap();
    }
}
