using UnityEngine;

/// <summary>
/// Completion action that sets the shared item-gallery unlock flag. itemIndex is not read.
/// </summary>
public class CQONItemTuJian : NodeCompleteAction
{
    public int itemIndex;

    public override string GetTypeName()
    {
        return "沙雕系/解锁道具图鉴";
    }

    public override void OnComplete()
    {
        // A single global key, whatever itemIndex holds.
        PlayerPrefs.SetInt("itemislock", 1);
        FinishActing = true;
    }
}
