/*
 * Picks the tutorial or the normal level object for SceneInfo at startup. The tutorial is chosen
 * when ES3.FileExists is false, the TutorialLevelComplete key is missing, or its value is 0; the
 * checks short-circuit in that order.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// 这是为了区分游戏开始时特殊的关卡选择情况
/// </summary>
public class TeachLevelManager : IInitializable
{
    GameObject TutorialLevel;
    GameObject NomalLevel;
    SceneInfo LevelInfo;

    public TeachLevelManager(GameObject go1,GameObject go2,SceneInfo info)
    {
        TutorialLevel = go1;
        NomalLevel = go2;
        LevelInfo = info;
    }
    public void Initialize()// 判断是哪个关卡情况（过没过前两个场景）
    {
        if (!ES3.FileExists() || !CQ.checkKeyExist("TutorialLevelComplete") || CQ.LoadGameData("TutorialLevelComplete")==0)
        {
            LevelInfo.SceneGo  = TutorialLevel;
        }
        else
        {
            LevelInfo.SceneGo = NomalLevel;
        }
    }
}
