using UnityEngine;

/// <summary>
/// Fades one AudioSource over a duration, then removes itself. Added by Audio.FadeAudio, one per
/// source.
/// </summary>
public class FadeAudio : MonoBehaviour
{
    AudioSource audioSource;
    Audio.FadeTypes fadeType;
    float duration;
    float startVolume;
    float targetVolume;
    float time = 0f;

    /// <summary>
    /// In fades from 0 to aTargetVolume, Out from the current volume to 0 and then stops the
    /// source, To from the current volume to aTargetVolume.
    /// </summary>
    public void Initialize(AudioSource anAudioSource, Audio.FadeTypes aFadeType, float aDuration, float aTargetVolume)
    {
        audioSource = anAudioSource;
        fadeType = aFadeType;
        duration = aDuration;

        switch (aFadeType)
        {
            case Audio.FadeTypes.In:
                startVolume = 0f;
                targetVolume = aTargetVolume;
                break;
            case Audio.FadeTypes.Out:
                startVolume = anAudioSource.volume;
                targetVolume = 0f;
                break;
            case Audio.FadeTypes.To:
                startVolume = anAudioSource.volume;
                targetVolume = aTargetVolume;
                break;
        }

        audioSource.volume = startVolume;
    }

    void Update()
    {
        time += Time.deltaTime;
        audioSource.volume = Mathf.Lerp(startVolume, targetVolume, time / duration);

        if (time >= duration)
        {
            if (fadeType == Audio.FadeTypes.Out)
            {
                audioSource.Stop();
            }
            Destroy(this);
        }
    }
}
