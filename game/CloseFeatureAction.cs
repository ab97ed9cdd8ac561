/*
 * Awaits GameSceneManager.CloseCurrentFeature before setting FinishActing, so the node stays
 * running until the close completes.
 */
using System;
using UnityEngine;
using Zenject;
/// <summary>
/// 关闭当前特写
/// </summary>
public class CloseFeatureAction : NodeCompleteAction
{
    [Inject] GameSceneManager _gsm;
    public override string GetTypeName() => "特写/关闭当前特写";
    public async override void OnComplete()
    {
        await _gsm.CloseCurrentFeature();
        FinishActing = true;
    }
}
