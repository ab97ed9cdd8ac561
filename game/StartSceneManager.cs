/*
 * Loads the target scene asynchronously with activation held back, driving a progress bar from the
 * smaller of a timer-driven fake progress and Unity's real load progress. When both reach 0.9 the
 * coroutine completes, and the completion callback StartGame lets the scene activate. The load
 * runs as a queued CommandHandler command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class StartSceneManager : MonoBehaviour
{
    [Serializable] public class Settings {
        public int TargetSceneIndex;
        public Settings(int targetSceneIndex) {
            TargetSceneIndex = targetSceneIndex;
        }
    }
    [Inject] private Settings _settings;
    [Inject] private CommandHandler _ch;
    AsyncOperation Progress;
    public GameObject loadPanel;
    public GameObject menuPanel;
    public Image progress;
    public float progressWidth;
    public Transform emperor;
    public Text InfoText;
    private float falseProgress;

    void Awake()
    {
    }
    public void Start()
    {
        InvokeRepeating("timer",0,0.01f);
        _ch.ExecuteCommand(
            Observable.FromCoroutine<float>(f=>LoadStartScene(f))
                .DoOnCompleted(()=>StartGame()).AsUnitObservable(), CommandHandler.ExecuteType.AddToQueue);
    }

    private void timer()
    {
        // Adds 0.005 per tick at a nominal 0.01 s interval, so reaching 1 takes 200 ticks, about 2
        // s, and 0.9 about 1.8 s; the timer cancels itself once full.
        if (falseProgress < 1)
        {
            falseProgress += 0.005f;
        }
        else
        {
            CancelInvoke();
        }
    }
    public void StartGame()
    {
        Progress.allowSceneActivation = true;
    }
    public void ExitGame()
    {
        Application.Quit();
    }

    IEnumerator LoadStartScene(IObserver<float> observer)
    {
        Progress = SceneManager.LoadSceneAsync(_settings.TargetSceneIndex);
        Progress.allowSceneActivation = false;
        // Unity holds progress at 0.9 while allowSceneActivation is false, so 0.9 is the finish
        // line; e.g. real 0.9 with fake 0.4 shows 0.4 and keeps waiting.
        while (Math.Min(falseProgress, Progress.progress) < 0.9f)
        {
            observer.OnNext(Math.Min(falseProgress, Progress.progress));
            progress.fillAmount = Math.Min(falseProgress, Progress.progress);
            // The marker's x follows the bar: a progressWidth of 600 at 0.5 gives 300.
            emperor.localPosition = new Vector2(progressWidth * Math.Min(falseProgress, Progress.progress), emperor.localPosition.y);
            yield return null;
        }
        Debug.Log(Math.Min(falseProgress, Progress.progress) * 100 + "%");
        progress.fillAmount = Math.Min(falseProgress, Progress.progress);
        emperor.localPosition = new Vector2(progressWidth * Math.Min(falseProgress, Progress.progress), emperor.localPosition.y);
        observer.OnNext(Math.Min(falseProgress, Progress.progress));
        observer.OnCompleted();
    }
}
