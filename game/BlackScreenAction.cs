/*
 * Runs a black-screen transition through GameSceneManager and keeps the node running until that
 * task ends. Unset NodeController slots are passed as null instead of observables, and FadeTime is
 * forwarded unchanged.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// 淡出黑屏动作
/// </summary>
public class BlackScreenAction : NodeCompleteAction
{
    [Inject] GameSceneManager _gsm;
    public NodeController ActionInBlackScreen;
    public NodeController ActionAfterFinish;
    public float FadeTime;
    public override string GetTypeName() => "黑屏";
    public async override void OnComplete()
    {
        await _gsm.ShowBlackScreen(ActionInBlackScreen?ActionInBlackScreen.GetObservable():null, 
            ActionAfterFinish ?ActionAfterFinish.GetObservable(): null, FadeTime);
        FinishActing = true;
    }
}
