/*
 * Node completion action: passes IsCompleted as 1 or 0 with the key TutorialLevelComplete to
 * CQ.SaveGameDic, then re-runs Initialize on TeachLevelManager and LevelManager, in that order,
 * and reports FinishActing.
 */
using UnityEngine;
using Zenject;

public class CompleteTutorialLevel : NodeCompleteAction
{
    [Inject]
    LevelManager _lm;
    [Inject]
    TeachLevelManager _tlm;
    [Inject]
    SQLHandler _sh;

    public bool IsCompleted;

    public override string GetTypeName()
    {
        return "沙雕系/完成教学关卡";
    }
    public override void OnComplete()
    {
        GameSceneInstaller pc = Resources.Load<GameSceneInstaller>("Installers/GameSceneInstaller");
       
        CQ.SaveGameDic("TutorialLevelComplete", IsCompleted == true ? 1 : 0);
        _tlm.Initialize();
        _lm.Initialize();
        FinishActing = true;
    }
}
