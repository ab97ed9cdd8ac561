/*
 * Asks LevelManager to load levelId, hides this object's parent, and passes the key LevelNewCheck
 * plus levelId, e.g. LevelNewCheck3 for level 3, with 0 to CQ.SaveGameDic.
 */
using UnityEngine;
using Zenject;

public class LoadLevelSceneAction : NodeCompleteAction
{
    [Inject] LevelManager _lm;

    public int levelId;

    public override string GetTypeName() => "沙雕系/加载关卡";

    public async override void OnComplete()
    {
        _lm.LoadLevel(levelId);
        transform.parent.gameObject.SetActive(false);//主设备进入关卡
        CQ.SaveGameDic("LevelNewCheck" + levelId, 0);//记录进入了此关卡
        Debug.Log("LevelNewCheck" + levelId);

        FinishActing = true;
    }
}
