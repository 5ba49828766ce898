using UnityEngine;

/// <summary>
/// 声音管理 (clips under Resources/Sound and Resources/Music)
/// </summary>
public class AudioManger : MonoBehaviour
{
    public static AudioManger Instance;
    public AudioSource soundSource;
    public AudioSource musicSource;

    void Awake()
    {
        Instance = this;
    }

    public void PlaySound(SoundName sound)
    {
        soundSource.clip = Resources.Load<AudioClip>("Sound/" + sound);
        soundSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void PlayMusic(MusicName music)
    {
        musicSource.clip = Resources.Load<AudioClip>("Music/" + music);
        musicSource.Play();
    }

    public enum SoundName
    {
        DeadSmallStrange,
        DeadHaMa,
        DeadHeMa,
        DeadMoWang,
        DeadSYJR,
    }

    public enum MusicName
    {
        GameBackground,
    }
}
