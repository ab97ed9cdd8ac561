using UnityEngine;

/// <summary>
/// Sound action. It only marks itself finished; the clip and source are not played here.
/// </summary>
public class 
CQPlayAudioClip : NodeCompleteAction
{
    public AudioClip ac;
    AudioSource a;

    private void Awake()
    {
        
    }

    public override string GetTypeName()
    {
        return "沙雕系/播放声音";
    }

    public override void OnComplete()
    {
        FinishActing = true;
    }
}
