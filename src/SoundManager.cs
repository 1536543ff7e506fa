using UnityEngine;

/// <summary>
/// Plays the game's sound effects: one AudioSource per Sound, each with its clip from clips
/// (indexed by the enum).
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance = null;
    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
            return instance;
        }
    }

    public enum Sound
    {
        buttonDown,
        coin,
        diamondCollect,
        diamondCounter,
        jump,
        missionCollect
    }

    public AudioClip[] clips;
    private AudioSource[] sources;

    void Awake()
    {
        int count = System.Enum.GetValues(typeof(Sound)).Length;
        sources = new AudioSource[count];
        for (int i = 0; i < count; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
            sources[i].playOnAwake = false;
            sources[i].clip = clips[i];
        }
    }

    public void Play(Sound sound, bool restart = true)
    {
        Play(sound, 1f, 1f, restart);
    }

    public void Play(Sound sound, float volume, bool restart = true)
    {
        Play(sound, volume, 1f, restart);
    }

    /// <summary>
    /// With restart false a sound that is still playing goes on and is not started again.
    /// </summary>
    public void Play(Sound sound, float volume, float pitch, bool restart = true)
    {
        AudioSource source = sources[(int)sound];
        if (source.isPlaying && !restart)
            return;

        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }
}
