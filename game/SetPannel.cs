/*
 * Its Start, OnEnable, OnDisable and Update methods are all empty, so attaching it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;
using DG.Tweening;
using UnityEngine.Playables;

public class SetPannel : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void Update()
    {
    }
}
