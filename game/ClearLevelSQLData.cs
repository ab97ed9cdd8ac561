/*
 * Deletes SQLHandler temp data, every slot when ClearAll is set or only slot SaveSlotId otherwise,
 * then calls GameSceneManager.ReSetActivation and finishes.
 */
using Zenject;

/// <summary>
/// 删除当前存档的数据
/// </summary>
public class ClearLevelSQLData : NodeCompleteAction
{
    [Inject] SQLHandler _sh;
    [Inject] GameSceneManager _gsm;
    public bool ClearAll;
    public int SaveSlotId;
    public override string GetTypeName() => "数据相关/清除关卡数据";
    public override void OnComplete()
    {
        if (ClearAll)
        {
            _sh.DeleteAllTempData();
        }
        else
        {
            _sh.DeleteTempData(SaveSlotId);
        }
        _gsm.ReSetActivation();
        FinishActing = true;
    }
}
