/*
 * Writes an activation flag for each IDRecorder through SQLHandler, true for ActiveIds and false
 * for DeactiveIds, then calls GameSceneManager.ReSetActivation once both lists are written and
 * finishes immediately.
 */
using System.Collections.Generic;
using Zenject;

public class ActivationWithKeyAction : NodeCompleteAction
{
    [Inject] SQLHandler _sh;
    [Inject] GameSceneManager _gsm;
    public List<IDRecorder> ActiveIds;
    public List<IDRecorder> DeactiveIds;
    public override string GetTypeName() => "物体操作/使用ID激活或隐藏物体";

    public override void OnComplete()
    {
        foreach (var item in ActiveIds)
        {
            // Unique IDs are written as system data; the others as temp data under the recorder's
            // own SaveSlotID.
            if (item.IsUnique)
            {
                _sh.SetSystemData<bool>(item.ID, true);
            }
            else
            {
                _sh.SetTempData<bool>(item.ID, true, item.SaveSlotID);
            }
        }
        foreach (var item in DeactiveIds)
        {
            if (item.IsUnique)
            {
                _sh.SetSystemData<bool>(item.ID, false);
            }
            else
            {
                _sh.SetTempData<bool>(item.ID, false, item.SaveSlotID);
            }
        }
        _gsm.ReSetActivation();
        FinishActing = true;
    }
}
