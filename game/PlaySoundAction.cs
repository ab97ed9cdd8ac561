/// <summary>
/// 播放音效
/// </summary>
public class PlaySoundAction : NodeCompleteAction
{
    public int SoundIndexNumber;

    public override string GetTypeName() => "沙雕系/播放音乐";
    public override void OnComplete()
    {
        // Plays acs[SoundIndexNumber] non-looping at volume 1 and finishes without waiting for the
        // clip to end.
        SoundController.instance.PlaySoundEffect(SoundController.instance.acs[SoundIndexNumber]);
        FinishActing = true;
    }
}
