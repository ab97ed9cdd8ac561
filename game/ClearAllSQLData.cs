/*
 * Deletes all SQLHandler data, then calls GameSceneManager.ReSetActivation after the wipe, and
 * finishes at once.
 */
using Zenject;

/// <summary>
/// 删除所有数据
/// </summary>
public class ClearAllSQLData : NodeCompleteAction
{
    [Inject] SQLHandler _sh;
    [Inject] GameSceneManager _gsm;
    public override string GetTypeName() => "数据相关/清除所有数据";
    public override void OnComplete()
    {
        _sh.DeleteAllData();
        _gsm.ReSetActivation();
        FinishActing = true;
    }
}
