/*
 * Prepares a teaching level each time its object is enabled. It fills the level banner with the
 * current level number and finds the select-level page and the win-or-die panel under UICanvas. It
 * then records the start time and starts a coroutine through UniRx that waits until either panel
 * becomes active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;
using UnityEngine.UI;
using Zenject;
using UnityEngine.EventSystems;
//每本教学关管理类
public class InitTeachLevelDataManager : MonoBehaviour
{
    [Inject]
    private LevelManager _lm;
    [Inject]
    private GameSceneManager _gsm;
    private float startTime;
    private GameObject SelectLevel;
    private GameObject WinOrDiePanel;
    private void OnEnable()
    {
        transform.Find("LevelImage").Find("BackImage").Find("Text").GetComponent<Text>().text=
            Resources.Load<MultiLanguageText>("Materials/MultiMat/Others/第几关").Text.Replace("*",_lm.nowlevel.ToString());
        transform.Find("Text")?.gameObject.SetActive(false);
        // Both lookups depend on the child order under UICanvas, so reordering those children
        // breaks them.
        SelectLevel = GameObject.Find("UICanvas").transform.GetChild(1).GetChild(0).gameObject;
        WinOrDiePanel= SelectLevel.transform.parent.GetChild(1).Find("WinOrDie").gameObject;
        startTime = Time.time;//计算教学关时间
        Observable.FromCoroutine(cancel => CountingTime()).Subscribe(_ =>
        {
        });
    }
    IEnumerator CountingTime()
    {
        yield return new WaitUntil(() => SelectLevel.activeSelf || WinOrDiePanel.activeSelf);
    }
}
