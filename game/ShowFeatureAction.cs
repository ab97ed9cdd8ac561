/*
 * Awaits GameSceneManager.ShowFeature with the assigned feature object, keeping the node running
 * until that task completes.
 */
using System;
using UnityEngine;
using Zenject;

public class ShowFeatureAction : NodeCompleteAction
{
    [Inject] GameSceneManager _gsm;

    public GameObject feature;

    public override string GetTypeName() => "特写/打开特写";
    public async override void OnComplete()
    {
        await _gsm.ShowFeature(feature);
        FinishActing = true;
    }
}
