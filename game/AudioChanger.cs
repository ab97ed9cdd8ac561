/*
 * Sets background music volume to the given factor times DefaultVolume; e.g. 0.5 with default 0.8
 * gives 0.4.
 */
using UnityEngine;
using Zenject;

public class AudioChanger : MonoBehaviour
{
    public void ChangeGameAudioValue(float i)
    {
        SoundController.instance.BackgroundMusicVolume = i * SoundController.instance.DefaultVolume;
    }

}
