using UnityEngine;

/// <summary>
/// Plays the sound effects of an animation from the AudioSources under it.
/// </summary>
public class AnimationSePlayer : MonoBehaviour
{
    /// <summary>
    /// Fades out every sound effect under this object that is still playing.
    /// </summary>
    public void FadeOutSeAll()
    {
        foreach (AudioSource lSource in GetComponentsInChildren<AudioSource>())
        {
            if (lSource.isPlaying)
            {
                SingletonBehaviour<SoundMan>.i.FadeOutSe(lSource);
            }
        }
    }
}
