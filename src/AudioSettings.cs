using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Binds a volume slider, and for music also an audio source, to the shared volumes kept in
/// SFXManager. Start copies the stored values into the controls, and the change methods write new
/// values back.
/// </summary>
[ExecuteBefore(typeof(SFXManager))]
public class AudioSettings : MonoBehaviour
{
    public Slider slider;
    public AudioSource audio;
    public bool isMusic;

    public void Start()
    {
        if (isMusic)
        {
            audio.volume = SFXManager.MusicVolume;
            slider.value = SFXManager.MusicVolume;
        }
        else
        {
            // Effect volume is shown only on the slider here; no audio source is changed.
            slider.value = SFXManager.EffectVolume;
        }
    }

    public void ChangeMusicVolume(float volume)
    {
        if (isMusic)
        {
            audio.volume = Mathf.Min(volume);
        }
        SFXManager.MusicVolume = volume;
    }

    public void ChangeSFXVolume(float volume)
    {
        SFXManager.EffectVolume = volume;
    }
}
