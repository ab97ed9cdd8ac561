/*
 * Node action for the remove-ads purchase. On Start it hides AdsTrControl if the scene manager's
 * removeAds is already complete. Completing the node only marks it finished.
 */
using NodeCanvas.Framework;
using UnityEngine;
/// <summary>
/// 屏蔽广告节点
/// </summary>
public class RemoveAdsAction : NodeCompleteAction
{
    public Transform AdsTrControl;
    
    public bool isCheap;

    private void Start()
    {
        // Reads the static GameSceneManager.instance, which must be set before this Start runs. A
        // null AdsTrControl skips the hide.
        if (GameSceneManager.instance.removeAds.IsComplete&&AdsTrControl)
        {
            AdsTrControl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示描述
    /// </summary>
    public override string GetTypeName()
    {
        return "内购/去广告";
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public override void OnComplete()
    {
        FinishActing = true;
    }

   

}
