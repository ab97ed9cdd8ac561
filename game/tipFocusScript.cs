/*
 * Replays this object's DOTween animation as a hint after each minute of waiting. The timer starts
 * on Awake and restarts whenever this object is enabled, or when tipPanel is disabled while this
 * object is active. When it fires, the tween plays twice, 1.5 seconds apart, and a new timer is
 * armed unless the node has completed or the object is gone in between. OnComplete clears the
 * timer and sets FinishActing; destroying the object ends the timer.
 */
using System;
using System.Threading.Tasks;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;

public class tipFocusScript : NodeCompleteAction
{
    private DOTweenAnimation tw;

    private CompositeDisposable cd;
    public GameObject tipPanel;

    private void Awake()
    {
        tw = this.GetComponent<DOTweenAnimation>();
        cd=new CompositeDisposable().AddTo(this);
        this.gameObject.OnEnableAsObservable().Merge(tipPanel.OnDisableAsObservable().Where(_=>this.gameObject.activeSelf))//两个触发时间
            .Subscribe(_ =>                                 
            {
                AddTimer();                                 //添加定时器
            }).AddTo(this);
        AddTimer();   //初始化添加定时器
    }

    private void AddTimer()
    {
        // Clearing first keeps only one pending timer, so overlapping triggers restart the
        // countdown instead of adding prompts.
        cd.Clear();
        Observable.Timer(TimeSpan.FromMinutes(1)).Subscribe(async _ =>
        {
                tw?.DORewind();
                tw?.DOPlay();
                await Task.Delay(1500);
                if (FinishActing || this == null) return;
                tw?.DORewind();
                tw?.DOPlay();
                AddTimer();
         }).AddTo(cd);
    }

    public override string GetTypeName()
    {
        return "12345678";
    }

    public override void OnComplete()
    {
        cd.Clear();
        FinishActing = true;
    }
}
