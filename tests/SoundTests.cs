
/// <summary>
/// Runs background music, an indexed node sound, and looped and one-shot effects through the shared
/// sound object. It checks which AudioSources are added or reused, how music and effect volumes
/// apply, and how a stopped effect fades.
/// </summary>
public class SoundTests : GameSceneTest
{
    // J14: looping music, AudioChanger, PlaySoundAction; sources reused; EffectSoundVolume; fading stop; CQPlayAudioClip.
    [Fact]
    public void Music_effects_pool_volume_and_fading_stop()
    {
        AudioClip music = Clip("music", 3), click = Clip("click");
        NodeController node = null, door = null;
        LoadGameScene(() =>
        {
            (Sound.StartBackgroundMusicAudioClip, Sound.acs) = (music, new[] { music, click });
            // Index 1 picks acs[1], the click, so this node must play click.
            node = Node<PlaySoundAction>("Node", a => a.SoundIndexNumber = 1);
            door = Node<CQPlayAudioClip>("Door", a => a.ac = click);
        });
        var sc = Sound;
        var bgm = sc.GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying && bgm.loop && bgm.volume == 0.2f);
        // A slider at 0.5 must halve the starting 0.2 music volume to 0.1.
        Make<AudioChanger>("Slider").ChangeGameAudioValue(0.5f);
        Assert.Equal(0.1f, bgm.volume, 4);

        Run(node);
        var effect = sc.GetComponents<AudioSource>()[1];
        Assert.True(effect.isPlaying && effect.clip == click && !effect.loop);
        sc.PlaySoundEffect(music, true, 0.5f);
        // The click source is still busy here, so the looped effect gets a third source.
        var looping = sc.GetComponents<AudioSource>()[2];
        EngineHost.Steps(40);
        Assert.True(looping.isPlaying && !effect.isPlaying);
        sc.PlaySoundEffect(click);
        // The finished click source is reused, so the count stays at three.
        Assert.True(effect.isPlaying && sc.GetComponents<AudioSource>().Length == 3);

        sc.EffectSoundVolume = 0.3f;
        Assert.Equal(new[] { 0.1f, 0.3f, 0.3f }, System.Array.ConvertAll(sc.GetComponents<AudioSource>(), s => s.volume));
        sc.StopPlayingSoundEffect(music, 0.5f);
        EngineHost.Steps(15);
        Assert.True(looping.isPlaying && looping.volume > 0.1f && looping.volume < 0.2f);
        EngineHost.Steps(20);
        // Twenty more steps end the fade down from 0.3: the source is stopped at zero volume while
        // the music plays on.
        Assert.True(!looping.isPlaying && looping.volume == 0 && bgm.isPlaying);

        Run(door);
        var own = door.GetComponent<AudioSource>();
        Assert.True(own.isPlaying && own.clip == click);
    }
}
