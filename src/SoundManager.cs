using UnityEngine;

/// <summary>
/// Music and interface sounds. Kept across levels; sounds play in turn on the sources of the pool.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource music;
    public AudioSource[] pool;
    // One clip for each AudioType, in the order of the enum.
    public AudioClip[] clips;

    private float sfxVolume = 1f;
    private int next;

    private static SoundManager _ins;
    public static SoundManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType(typeof(SoundManager)) as SoundManager;
            }
            return _ins;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        music.Play();
    }

    public void PlayFromPool(AudioType type)
    {
        AudioSource source = pool[next];
        next = (next + 1) % pool.Length;
        source.clip = clips[(int)type];
        source.volume = sfxVolume;
        source.Play();
    }

    public void SfxVolumeChanged(float val)
    {
        sfxVolume = val;
    }

    public void MusicVolumeChanged(float val)
    {
        music.volume = val;
    }

    public void StopMusic()
    {
        music.Stop();
    }

    public void ResumeMusic()
    {
        if (!music.isPlaying)
        {
            music.Play();
        }
    }
}
