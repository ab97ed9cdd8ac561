/*
 * Drives every DOTweenAnimation on Go the same way, as chosen by PlayType, then waits for the
 * longest delay plus duration among them before finishing.
 */
using DG.Tweening;
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

public class PlayDoTweenAnimationAction : NodeCompleteAction
{    
    public Type PlayType;
    public GameObject Go;
    public override string GetTypeName() => "动画/播放Dotween动画";
    public enum Type
    {
        Forward,
        Backword,
        Reset,
        Restart,
        Kill,
    }

    public async override void OnComplete()
    {
        var a=Go.GetComponents<DOTweenAnimation>();
        foreach (var item in a)
        {
            switch (PlayType)
            {
                case Type.Forward:
                    // Rewinding first makes Forward replay from the start even when the tween
                    // already reached its end.
                    item.DORewind();
                    item.DOPlayForward();
                    break;
                case Type.Backword:
                    item.DOPlayBackwards();
                    break;
                case Type.Reset:
                    item.DORewind();
                    break;
                case Type.Restart:
                    item.DORestart();
                    break;
                case Type.Kill:
                    item.DOKill();
                    break;
                default:
                    break;
            }
        }
        // Go needs at least one DOTweenAnimation, since Max over none throws; e.g. delays 0.5 and
        // 0 with durations 1.2 and 2 give max(1.7, 2) = 2 s, so 2000 ms.
        await Task.Delay(Mathf.CeilToInt(a.Max(n=>n.delay+n.duration) * 1000));
        FinishActing = true;
    }
}
