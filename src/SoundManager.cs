/*
 * Plays background music and sound effects from clips loaded out of Resources by path. Effect and
 * action sounds each get a fresh AudioSource on this object, kept in a list that Update walks to
 * destroy sources once they stop. Touch sounds reuse one source, which GetSpectrumData samples.
 * Background music uses its own source, set either to a fixed clip or to a clip from the BGM
 * table. The static wrappers do nothing when no instance exists or the key is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;
    public static SoundManager Instance { get { return instance; } }

    /// <summary>
    /// Background music uses m_BgVolume and PlayActionSound uses m_EffectVolume, while
    /// PlayEffectSound takes its own volume argument.
    /// </summary>
    public float m_BgVolume = 0.7f;
    public float m_EffectVolume = 0.35f;

	private AudioSource audioBGSource;

    private AudioSource touchSource;

    private List<AudioSource> m_actionSoundList = new List<AudioSource>();

    #region --Awake & OnApplicationQuit

	void Awake()
	{
        instance = this;

        audioBGSource = transform.gameObject.AddComponent<AudioSource>();
        touchSource = gameObject.AddComponent<AudioSource>();
	}

    private void OnApplicationQuit()
    {
        // Cleared so that static calls made during shutdown do nothing.
        instance = null;
    }
    #endregion

    #region --Update

    public void Update()
    {
        // Walks backward so RemoveAt does not shift entries not yet visited.
        for (int nCount = m_actionSoundList.Count - 1; nCount >= 0; nCount--)
        {
            if (m_actionSoundList[nCount].isPlaying)
                continue;

            Destroy(m_actionSoundList[nCount]);
            m_actionSoundList.RemoveAt(nCount);
        }
    }
    #endregion

    #region --Play

    public static void PlayTouchSound()
    {
        PlayEffect("menu_touch");
    }

    public static void PlayBtnSound()
    {
        PlayEffect("button");
    }

    public static void PlayEffect(string key)
    {
        if (instance == null || string.IsNullOrEmpty(key))
            return;

        instance.PlayEffectSound(key);
    }

    public static void PlayAction(string key)
    {
        if (instance == null || string.IsNullOrEmpty(key))
            return;

        instance.PlayActionSound(key);
    }

    public void PlayActionSound(string key)
    {
        if (key == null || key == string.Empty)
            return;

        
        // Skipped when the effects option is off.
        if (GameScene.Instance.m_Option.IsEffectOn == false) return;

        // Action clips come from Sound/Note, effect clips from Sound/Effect.
        AudioClip res = (AudioClip)Resources.Load(string.Format("Sound/Note/{0}", key), typeof(AudioClip));

        AudioSource source = transform.gameObject.AddComponent<AudioSource>();
        source.volume = m_EffectVolume;
        source.spatialBlend = 0f;
        source.ignoreListenerVolume = true;
        source.Stop();
        source.clip = res;
        source.loop = false;
        source.playOnAwake = false;
        m_actionSoundList.Add(source);
        // Once the one-shot finishes, isPlaying turns false and Update destroys the source.
        source.PlayOneShot(source.clip);
    }

    public void PlayEffectSound(string key, float volume = 0.35f, bool bLoop = false)
    {
        // Effects stay silent while the updater event type is Count or SuperManager is not
        // playing.
        if (SuperManager.ins.EVENT_TYPE == Updater.eEVENT_TYPE.Count
        || SuperManager.ins.PLAYING == false)
            return;

        if (key == null || key == string.Empty)
            return;

        
        if (GameScene.Instance.m_Option.IsEffectOn == false)
            return;

        AudioClip res = (AudioClip)Resources.Load(string.Format("Sound/Effect/{0}", key), typeof(AudioClip));

        AudioSource source = transform.gameObject.AddComponent<AudioSource>();
        source.volume = volume;
        source.spatialBlend = 0f;
        source.ignoreListenerVolume = true;
        source.Stop();
        source.clip = res;
        source.loop = bLoop;
        source.playOnAwake = false;
        m_actionSoundList.Add(source);
        // Looping sounds use Play and keep isPlaying true, so they survive Update's cleanup.
        if (bLoop) source.Play();
        else source.PlayOneShot(source.clip);
    }

    public void PlayTouchSound(string key, bool bLoop = false)
    {
        if (key == null || key == string.Empty)
            return;

        
        if (GameScene.Instance.m_Option.IsEffectOn == false)
            return;

        AudioClip res = (AudioClip)Resources.Load(string.Format("Sound/Effect/{0}", key), typeof(AudioClip));

        // The source that Awake adds is not set up yet: it still plays on awake.
        if (touchSource == null || touchSource.playOnAwake)
        {
            if (touchSource == null) touchSource = gameObject.AddComponent<AudioSource>();
            touchSource.volume = 0.35f;
            touchSource.spatialBlend = 0f;
            touchSource.ignoreListenerVolume = true;
            touchSource.Stop();
            touchSource.loop = bLoop;
            touchSource.playOnAwake = false;
        }

        // PlayOneShot lets rapid touches overlap on the one source.
        touchSource.PlayOneShot(res);
    }

    public void PlayBGMusic()
    {
        if (GameScene.Instance.m_Option.IsBgOn == false)
            return;
        
        AudioClip res = (AudioClip)Resources.Load("Sound/bgm0", typeof(AudioClip));

        // Each call adds a new AudioSource, points audioBGSource at it and plays Sound/bgm0 on it.
        audioBGSource = transform.gameObject.AddComponent<AudioSource>();
        audioBGSource.volume = m_BgVolume;
        audioBGSource.spatialBlend = 0f;
        audioBGSource.ignoreListenerVolume = true;
        audioBGSource.Stop();
        audioBGSource.clip = res;
        audioBGSource.loop = true;
        audioBGSource.playOnAwake = true;
        audioBGSource.Play();
    }

    public void PlayJukeBox()
    {
        if (GameScene.Instance.m_Option.IsBgOn == false)
            return;
        
        if (audioBGSource != null)
        {
            // The clip path is the table FileName for the current BG_MUSIC index.
            AudioClip clip = UnityEngine.Resources.Load<AudioClip>(Table.Data_BGM[GameScene.Instance.BG_MUSIC].FileName);

            // Returns when that clip is already playing, so repeated calls do not restart the
            // track.
            if (IsBGPlay() == true && audioBGSource.clip == clip)
            {
                return;
            }

            audioBGSource.enabled = true;
            audioBGSource.volume = m_BgVolume;
            audioBGSource.spatialBlend = 0f;
            audioBGSource.ignoreListenerVolume = true;
            audioBGSource.Stop();
            audioBGSource.clip = clip;
            audioBGSource.loop = true;
            audioBGSource.playOnAwake = true;
            audioBGSource.Play();
        }
    }

    public bool IsBGPlay()
    {
        return audioBGSource != null && audioBGSource.isPlaying;
    }

    public void PlayBgPause()
    {
        audioBGSource.Pause();
    }

    public void PlayBgResume()
    {
        audioBGSource.UnPause();
    }

    public bool GetSpectrumData(float[] datas)
    {
        // Returns false and leaves datas untouched when the touch source is silent; otherwise
        // fills it from channel 0 with a rectangular window.
        if (touchSource == null || touchSource.isPlaying == false)
            return false;

        touchSource.GetSpectrumData(datas, 0, FFTWindow.Rectangular);
        return true;
    }

    #endregion //--Play
}
