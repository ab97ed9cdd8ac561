/*
 * Tracks the current level number. It loads a level by showing the SceneInfo at Resources path
 * Data/Levels/{number}, then the game panel, through the injected scene manager.
 */
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LevelManager : IInitializable
{

    [Inject] GameSceneManager gsm;
    
    private int maxLevelCount = 30;

    public int nowlevel;

    public void LoadLevel(int i)
    {
        nowlevel = i;
        gsm.ShowScene(Resources.Load<SceneInfo>($"Data/Levels/{i}"));
        gsm.ShowGamePanel();
        Debug.Log($"当前关卡：{nowlevel}");
       

    }

    public void NextLevel()
    {
        // Caps advancing at maxLevelCount: at level 30 NextLevel does nothing.
        if (nowlevel< maxLevelCount)
        {
            LoadLevel(nowlevel + 1);
        }
    }

    public void Initialize()
    {
        Debug.Log("LevelManager.Initialize");
    }
}
