/*
 * Calls InitSelectPage with Level on the SelectPageManager found on the second child of this
 * object's great-grandparent, so that hierarchy shape is required.
 */
using UnityEngine;
using Zenject;

public class ShowSceneAction : NodeCompleteAction
{
    [Inject] LevelManager _lm;
    public int Level;
    public override string GetTypeName() => "场景/进入场景";
    public override void OnComplete()
    {
        var selectPageManager = transform.parent.parent.parent.GetChild(1).gameObject.GetComponent<SelectPageManager>();//得到选关页面管理器
        selectPageManager.InitSelectPage(Level);
        FinishActing = true;
    }
}
