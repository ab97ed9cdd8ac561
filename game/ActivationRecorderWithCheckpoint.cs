/*
 * Variant driven by a checkpoint instead of saved data: CheckActivation shows the object when
 * checkpoint.IsComplete, or when it is not if Invert is set. SetActive applies a state without
 * storing it. PairGos follow and AdverseGos oppose.
 */
using Shapes;
using UnityEngine;
using Zenject;
using System;
using Ubiquity.Extensions;

public class ActivationRecorderWithCheckpoint : ActivationRecorder
{
    public Checkpoint checkpoint;
    public bool Invert;
    public override void CheckActivation()
    {
        gameObject.SetActive(Invert ? (!checkpoint.IsComplete) : checkpoint.IsComplete);
        System.Array.ForEach(PairGos, n => n.SetActive(gameObject.activeSelf));
        System.Array.ForEach(AdverseGos, n => n.SetActive(!gameObject.activeSelf));
    }
    public override void SetActive(bool active)
    {
        gameObject.SetActive(active);
        System.Array.ForEach(PairGos, n => n.SetActive(active));
        System.Array.ForEach(AdverseGos, n => n.SetActive(!active));
    }
}
