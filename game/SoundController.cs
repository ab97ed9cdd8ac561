/*
 * Audio singleton that survives scene loads: Start creates a looping background AudioSource
 * playing the start clip at DefaultVolume, plus an empty pool of effect sources. Effects reuse the
 * first idle pooled source or add a new AudioSource, so the pool only grows. instance is set in
 * Start, so nothing may use it earlier.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SoundController : MonoBehaviour
{    // 声音播放器
    AudioSource BackgroundMusic;    // 背景音乐播放器
    public AudioClip StartBackgroundMusicAudioClip; // 开始界面背景音乐
    public float DefaultVolume = 0.2f;      // 默认音量
    public float BackgroundMusicVolume {
        get => BackgroundMusic.volume;
        set => BackgroundMusic.volume = value;
    }
    public AudioClip[] acs; //添加音效
    public int StartDelay; //启动延迟;
    List<AudioSource> EffectSounds; //音效播放器列表
    public static SoundController instance;
    // 单例
    private float effectSoundVolume;
    public float EffectSoundVolume
    {
        get => effectSoundVolume;
        set
        {
            effectSoundVolume = value;
            // Reaches only sources already in the pool, and the pool exists only after Start; each
            // new play still takes its volume from PlaySoundEffect's argument.
            foreach (var item in EffectSounds)
            {
                item.volume = effectSoundVolume;
            }
        }
    }

    void Start()
    {
        BackgroundMusic = gameObject.AddComponent<AudioSource>(); // 新增背景音乐播放器
        BackgroundMusic.playOnAwake = false;
        BackgroundMusic.clip = StartBackgroundMusicAudioClip;
        BackgroundMusic.volume = DefaultVolume;
        BackgroundMusic.loop = true;
        {// 固定起始背景音乐
            BackgroundMusic.Play();
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        EffectSounds = new List<AudioSource>();
    }

    //播放音效（特定）
    public void PlaySoundEffect(AudioClip ac, bool isLooping = false, float volume = 1.0f)
    {
        AudioSource target;
        // 寻找可用音源
        if (EffectSounds.Any(n => !n.isPlaying))
        {
            target = EffectSounds.First(n => !n.isPlaying);
        }
        else { // 新建音源
            target = gameObject.AddComponent<AudioSource>();
            target.playOnAwake = false;
            EffectSounds.Add(target);
        }
        target.clip = ac;
        // Volume is reassigned on every play, so a source left at 0 by a fade plays at the
        // requested level again.
        target.volume=volume;
        target.Play();
        target.loop = isLooping;
    }

    // 停止音效，需要提供音效设置和淡出时间（不填则为即刻停止）
    public void StopPlayingSoundEffect(AudioClip ac, float fadeTime = 0f)
    {
        foreach (var item in EffectSounds.Where(n=>n.clip==ac))
        {
            // Fades each source holding this clip to 0 over fadeTime and stops it when the tween
            // is killed at completion; fadeTime 0 stops it almost at once.
            item.DOFade(0, fadeTime).OnKill(() => item.Stop());
        }
    }
}
