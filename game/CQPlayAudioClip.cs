using UnityEngine;

/// <summary>
/// Sound action: plays ac through an AudioSource of its own.
/// </summary>
public class CQPlayAudioClip : NodeCompleteAction
{
    public AudioClip ac;
    AudioSource a;

    private void Awake()
    {
        a = gameObject.AddComponent<AudioSource>();
    }

    public override string GetTypeName()
    {
        return "沙雕系/播放声音";
    }

    public override void OnComplete()
    {
        a.clip = ac;
        a.Play();
        FinishActing = true;
    }
}
