/*
 * Owns three 2D audio sources under one persistent root object. They are a looping music channel,
 * a sound channel that replaces whatever it was playing, and an fx channel that layers one-shot
 * clips. The first access to Instance creates these objects. Mute and volume are properties of
 * each source, and setting any of them raises the matching change event so interface controls can
 * follow. Playing by name loads the clip from Resources, and a missing clip loads as null and is
 * ignored.
 */
using UnityEngine;
using System;

public class SoundManager
{
    static SoundManager instance;

    GameObject root;
    AudioSource music;
    AudioSource sound;
    AudioSource fx;

    public Action MusicMuteChanged;
    public Action SoundMuteChanged;
    public Action FxMuteChanged;

    public Action MusicVolumeChanged;
    public Action SoundVolumeChanged;
    public Action FxVolumeChanged;

    /// <summary>
    /// These flags record pauses made through this class, so Resume only restarts a channel that
    /// this class paused.
    /// </summary>
    bool isMusicPaused;
    bool isSoundPaused;
    float fxPitch = 1;

    SoundManager()
    {
        root = new GameObject("SoundManager");

        music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
        music.transform.parent = root.transform;
        music.loop = true;
        music.playOnAwake = true;
        music.volume = 1;
        // A spatialBlend of 0 makes the source fully 2D, so its position in the scene does not
        // affect loudness.
        music.spatialBlend = 0;
        music.panStereo = 0;

        sound = new GameObject("Sound", typeof(AudioSource)).GetComponent<AudioSource>();
        sound.transform.parent = root.transform;
        sound.loop = false;
        sound.playOnAwake = false;
        sound.volume = 1;
        sound.spatialBlend = 0;
        sound.panStereo = 0;

        fx = new GameObject("Fx", typeof(AudioSource)).GetComponent<AudioSource>();
        fx.transform.parent = root.transform;
        fx.loop = false;
        fx.playOnAwake = false;
        fx.volume = 1;
        fx.spatialBlend = 0;
        fx.panStereo = 0;

        // Keeping the root across scene loads lets music carry on while scenes change.
        GameObject.DontDestroyOnLoad(root);
    }

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SoundManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// The change events fire on every set, even when the value stays the same.
    /// </summary>
    public bool MusicMute { get { return music.mute; } set { music.mute = value; if(MusicMuteChanged != null) MusicMuteChanged(); } }
    public bool SoundMute { get { return sound.mute; } set { sound.mute = value; if(SoundMuteChanged != null) SoundMuteChanged(); } }
    public bool FxMute { get { return fx.mute; } set { fx.mute = value; if(FxMuteChanged != null) FxMuteChanged(); } }

    public float MusicVolume { get { return music.volume; } set { music.volume = value; if(MusicVolumeChanged != null) MusicVolumeChanged(); } }
    public float SoundVolume { get { return sound.volume; } set { sound.volume = value; if(SoundVolumeChanged != null) SoundVolumeChanged(); } }
    public float FxVolume { get { return fx.volume; } set { fx.volume = value; if(FxVolumeChanged != null) FxVolumeChanged(); } }

    public void PlayMusic(string name)
    {
        PlayMusic(Resources.Load<AudioClip>(name));
    }

    public void PlayMusic(AudioClip clip)
    {
        if (clip != null)
        {
            // Clips are matched by name. Asking for the clip that is already loaded does not
            // restart it, and it is only played again if it has stopped.
            if (music.clip == null || music.clip.name != clip.name)
            {
                music.Stop();
                music.clip = clip;
                music.Play();
            }
            else
            {
                if (!music.isPlaying)
                {
                    music.Play();
                }
            }
        }
    }

    public void PlayMusic(string name, float volume)
    {
        // The volume overloads change the channel's volume for all later plays, not just for this
        // clip.
        MusicVolume = volume;
        PlayMusic(name);
    }

    public void PlayMusic(AudioClip clip, float volume)
    {
        MusicVolume = volume;
        PlayMusic(clip);
    }

    public void StopMusic()
    {
        isMusicPaused = false;
        music.Stop();
    }

    public void PauseMusic()
    {
        // Pausing needs the channel to be playing and not already paused, otherwise nothing
        // changes.
        if (!isMusicPaused)
        {
            if (music.isPlaying)
            {
                isMusicPaused = true;
                music.Pause();
            }
        }
    }

    public void ResumeMusic()
    {
        // Resume acts only after a pause recorded here and while the source is silent. StopMusic
        // clears the flag, so a stopped track is not resumed.
        if (isMusicPaused)
        {
            if (!music.isPlaying)
            {
                isMusicPaused = false;
                music.Play();
            }
        }
    }

    public void PlaySound(string name)
    {
        PlaySound(Resources.Load<AudioClip>(name));   
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            // Only one sound plays at a time, so a new clip cuts off the current one.
            sound.Stop();
            sound.clip = clip;
            sound.Play();
        }
    }

    public void PlaySound(string name, float volume)
    {
        SoundVolume = volume;
        PlaySound(name);
    }

    public void PlaySound(AudioClip clip, float volume)
    {
        SoundVolume = volume;
        PlaySound(clip);
    }

    public void StopSound()
    {
        isSoundPaused = false;
        sound.Stop();
    }

    public void PauseSound()
    {
        if (!isSoundPaused)
        {
            if (sound.isPlaying)
            {
                isSoundPaused = true;
                sound.Pause();
            }
        }
    }

    public void ResumeSound()
    {
        if (isSoundPaused)
        {
            if (!sound.isPlaying)
            {
                isSoundPaused = false;
                sound.Play();
            }
        }
    }

    public void PlayFx(string name)
    {
        PlayFx(Resources.Load<AudioClip>(name));
        
    }

    public void PlayFx(AudioClip clip)
    {
        // PlayOneShot lets several fx clips overlap on this single source. Each clip plays at the
        // pitch the pitched overload asked for, else at 1, and that request is used up by it.
        fx.pitch = fxPitch;
        fxPitch = 1;
        if (clip != null)
        {
            fx.PlayOneShot(clip);
        }
    }

    public void PlayFx(string name, float volume)
    {
        FxVolume = volume;
        PlayFx(name);
    }

    public void PlayFx(AudioClip clip, float volume)
    {
        FxVolume = volume;
        PlayFx(clip);
    }

    public void PlayFx(string name, float volume, float pitch)
    {
        fxPitch = pitch;
        PlayFx(name, volume);
    }

    public void StopFx()
    {
        fx.Stop();
    }

}
