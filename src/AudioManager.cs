/*
 * Plays background music and sound effects on two GameObjects that survive scene loads. Init
 * creates a looping music source and a sound-effect object with one source, and caches the music
 * volume. Init must run before SetMuted or PlayBgm, because both use bgm_source. Clips are
 * requested by path from AssetLoader. A sound effect goes to the first idle source on the SE
 * object, and a new source is added when all are busy. Music is swapped through the PlayWithFade
 * extension. The isMute flag set by SetMuted is read by every later playback.
 */
using UnityEngine;
using UnityEngine.Events;

public class AudioManager : Singleton<AudioManager>
{
    private GameObject bgm_obj;

    private GameObject se_obj;

    private AudioSource bgm_source;

    private float volume;

    private bool isMute;

    public int MaxSeSources = 15;

    public override void Init()
    {
        if (isInit)
        {
            return;
        }

        // Each object is created only once, and DontDestroyOnLoad keeps it and its sources across
        // scene changes.
        if (bgm_obj == null)
        {
            bgm_obj = new GameObject("BGM");
            GameObject.DontDestroyOnLoad(bgm_obj);
            bgm_source = bgm_obj.AddComponent<AudioSource>();
            bgm_source.loop = true;
            bgm_source.playOnAwake = false;
        }

        if (se_obj == null)
        {
            se_obj = new GameObject("SE");
            GameObject.DontDestroyOnLoad(se_obj);
            // This seeds the SE pool with one source; GetAudioSource adds more as needed.
            se_obj.AddComponent<AudioSource>();
        }

        // This is read once here and used as the unmuted music level by SetMuted and PlayBgm.
        volume = Main.GlobalVars.Volume_BGM;
        isInit = true;
    }

    public void SetMuted(bool mute)
    {
        if (mute)
        {
            isMute = true;
            // Only the music volume is zeroed; sound-effect sources that are already playing keep
            // their level.
            bgm_source.volume = 0f;
        }
        else
        {
            isMute = false;
            bgm_source.volume = volume;
        }
    }

    public void PlaySe(string audioPath, UnityAction<AudioSource> call = null)
    {
        if (string.IsNullOrEmpty(audioPath)) return;
        // The source is picked once the clip has loaded, so sounds asked for together get a source
        // each. While muted, the clip is assigned but never played.
        Singleton<AssetLoader>.Instance.StartLoadCoroutine<AudioClip>(audioPath, delegate(AudioClip ac)
        {
            if (ac)
            {
                AudioSource audioSource = GetAudioSource();
                audioSource.clip = ac;
                if (!isMute)
                {
                    audioSource.Play();
                }
                call?.Invoke(audioSource);
            }
        });
    }

    /// <summary>
    /// For example, with source A playing and B idle, B is returned; if both are playing, a third
    /// is added and stays on the object for reuse.
    /// </summary>
    private AudioSource GetAudioSource()
    {
        AudioSource[] components = se_obj.GetComponents<AudioSource>();
        foreach (AudioSource audioSource in components)
        {
            if (!audioSource.isPlaying)
            {
                return audioSource;
            }
        }

        return se_obj.AddComponent<AudioSource>();
    }

    public void PlayBgm(string audioPath)
    {
        if (string.IsNullOrEmpty(audioPath)) return;
        Singleton<AssetLoader>.Instance.StartLoadCoroutine<AudioClip>(audioPath, delegate(AudioClip ac)
        {
            if (ac)
            {
                // When muted, the clip still starts but fades up to 0 instead of to the cached
                // volume.
                bgm_source.PlayWithFade(ac, isMute, volume);
            }
        });
    }
}
