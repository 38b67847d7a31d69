/*
 * Plays sound effects and background music through Unity AudioSources and ducks the music while an
 * effect plays. Effects go to one main source or an indexed alternate source, chosen by clip index
 * or by clip name. The music has three parallel loop sources (Base, Succeeding, Completed) that
 * crossfade through volume coroutines, and m_playing marks which loop is current. Ducking works
 * through shared state: a play call lowers m_bgmVolume, AdjustSFXBGMVolumes raises
 * m_bgmVolumeNeedsReset, the running fades of the current loop snap to the ducked level, and
 * Update restores full volume once the main effect source falls silent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	public enum BgmLoop { None, Base, Succeeding, Completed };
	
    /// <summary>
    /// Set by the first Awake to run; a later instance disables itself instead of replacing it.
    /// </summary>
    public static SoundManager instance;
    public bool m_playBgmOnStart;
    /// <summary>
    /// Inclusive clip-index range that PlayNextInSequence cycles through.
    /// </summary>
    public int m_sequenceStart;
    public int m_sequenceEnd;
    /// <summary>
    /// Index into the three BGM clip arrays that SwitchBgmSet applies.
    /// </summary>
    public int m_bgmSetIndex = 0;
    /// <summary>
    /// Effect clips, addressed by index or by clip name through m_sfxIndices.
    /// </summary>
    public AudioClip[] m_audioClips;
    /// <summary>
    /// Base, succeed and done arrays are read at the same index, so one index picks a matching set
    /// of three loops.
    /// </summary>
    public AudioClip[] m_baseClips;
    public AudioClip[] m_succeedClips;
    public AudioClip[] m_doneClips;
	
    public float m_crossfadeTime = 5f;
	
    public AudioSource m_gameplaySource;
	
    public AudioSource m_bgmBase;
    public AudioSource m_bgmSucceed;
    public AudioSource m_bgmDone;
	
    /// <summary>
    /// Extra effect sources so effects can overlap with the main source; addressed by index, where
    /// a negative index means the main source.
    /// </summary>
    public AudioSource[] m_alternateSources;
	
    // key is the SFX name, value is the index in the array
    Dictionary<string, int> m_sfxIndices = new Dictionary<string, int>();
	
	
    /// <summary>
    /// Last index played by PlayNextInSequence; it starts at m_sequenceStart, so the first call
    /// plays m_sequenceStart + 1.
    /// </summary>
    private int m_cursor;
	
    public BgmLoop currentBgmLoop
    {
        get 
        {
            return m_playing;
        }
    }
	
    // Controls which background loop is currently playing
    BgmLoop m_playing = BgmLoop.None;
	
    /// <summary>
    /// Target volume for the current loop; a duck lowers it and Update puts it back to
    /// m_bgmMaxVolume.
    /// </summary>
    float m_bgmVolume;
	
    /// <summary>
    /// Full music volume that a finished duck restores to.
    /// </summary>
    float m_bgmMaxVolume;
	
    /// <summary>
    /// Ducked level that fades of the current loop snap to while a reset is pending.
    /// </summary>
    float m_bgmSFXVolume;
	
    /// <summary>
    /// Raised when a duck lands and cleared by Update once m_gameplaySource stops, which also stops
    /// fades of the current loop from overriding the duck.
    /// </summary>
    bool m_bgmVolumeNeedsReset = false;
	
    private bool m_isPaused;
	
    /// <summary>
    /// Disabling a duplicate keeps its Start and Update from running.
    /// </summary>
    void Awake()
    {
        // Woop woop. Singletonporting to the rescue!
        if (SoundManager.instance == null)
        {
            SoundManager.instance = this;
        }
        else if (SoundManager.instance != this)
        {
            this.enabled = false;
        }
		
        m_cursor = m_sequenceStart;
		
        // Assigns the clips of the configured set before the loop flags and volumes are set.
        SwitchBgmSet(m_bgmSetIndex);
        m_bgmBase.loop = true;
        m_bgmSucceed.loop = true;
        // The done clip plays once; the two other loops repeat.
        m_bgmDone.loop = false;

        m_bgmVolume = 1f;
        m_bgmMaxVolume = 1f;
        m_bgmSFXVolume = 0f;
		
        // All loops start silent, so the first fade-in rises from zero.
        m_bgmBase.volume = 0f;
        m_bgmSucceed.volume = 0f;
        m_bgmDone.volume = 0f;
        m_bgmSFXVolume = 0f;

        m_playing = BgmLoop.None;
		
		
        // Clip names become lookup keys; two clips with the same name make Dictionary.Add throw
        // here.
        for (int i = 0; i < m_audioClips.Length; i++)
        {
            m_sfxIndices.Add(m_audioClips[i].name, i);
        }

    }
	
    void Start()
    {
        // Music starts on its own only when both the flag and the bgm setting are on.
        if (m_playBgmOnStart && GameData.GetSettings().bgm)
        {
            StartBGM();
        }
    }
	
    void Update()
    {
        // A pending restore waits while paused or with music off.
        if (!GameData.GetSettings().bgm || m_isPaused)
        {
            return;
        }
		
        // Only the main effect source is watched, so a duck from an alternate source ends when the
        // main source is idle.
        if (m_bgmVolumeNeedsReset && !m_gameplaySource.isPlaying)
        {
            m_bgmVolumeNeedsReset = false;
            // Example: after a duck to 0.3, the current loop fades from 0.3 back to m_bgmMaxVolume
            // over one second.
            m_bgmVolume = m_bgmMaxVolume;
            m_bgmSFXVolume = 0f;
            ToneBGMVolume(m_bgmVolume, 1f);
        }
    }
	
    public bool IsBaseSourceBusy()
    {
        return m_bgmBase.isPlaying;
    }

    public bool IsSFXSourceBusy()
    {
        return m_gameplaySource.isPlaying;
    }

    /// <summary>
    /// An index past the end counts as busy, so callers will not pick a source that does not exist.
    /// </summary>
    public bool IsSFXAlternateSourceBusy(int p_index)
    {
        if( p_index >= m_alternateSources.Length)
        {
            return true;
        }
        return m_alternateSources[p_index].isPlaying;
    }

    public void StopSFXSource()
    {
        m_gameplaySource.Stop();
    }

    /// <summary>
    /// Goes through LerpAudioSourceVolume, whose duck override only touches the current BGM loop,
    /// so this fade always runs to its target.
    /// </summary>
    public void FadeSFXSource(float p_toVolume, float p_time)
    {
        StartCoroutine(LerpAudioSourceVolume(m_gameplaySource, p_toVolume, p_time));
    }

    public void StopSFXAlternateSource(int p_index)
    {
        if( p_index >= m_alternateSources.Length)
        {
            return;
        }
        m_alternateSources[p_index].Stop();
    }

    public void StopAllSFX()
    {
        m_gameplaySource.Stop();
        for(int i = 0; i < m_alternateSources.Length; ++i)
        {
            m_alternateSources[i].Stop();
        }
    }

    public void StopBGMSources()
    {
        if (m_bgmBase.isPlaying)
        {
            m_bgmBase.Stop();
        }
        
        if (m_bgmSucceed.isPlaying)
        {
            m_bgmSucceed.Stop();
        }
        
        if (m_bgmDone.isPlaying)
        {
            m_bgmDone.Stop();
        }
    }
	
    /// <summary>
    /// A p_bgmVolume other than 1 ducks the music to that level; with p_delayedBGMVolume the duck
    /// waits p_delay seconds so it lands when the effect starts.
    /// </summary>
    public void PlayGameplayClipAtIndex(int p_index, 
                                        float p_delay = 0f, 
                                        float p_bgmVolume = 1f, 
                                        float p_sfxVolume = 1f,
                                        bool p_isLooping = false,
                                        int p_alternateSource = -1, // uses regular SFX source
                                        bool p_delayedBGMVolume = true
    )
    {
        if (!GameData.GetSettings().sfx)
        {
            return;
        }
        
        // Exactly 1 means no duck; the current music volume is left as it is.
        if (p_bgmVolume != 1f)
        {
            m_bgmVolume = p_bgmVolume;
            
            if (p_delayedBGMVolume)
            {
                // Invoke calls the method by name after p_delay seconds. Example: p_delay 0.5,
                // p_bgmVolume 0.3 drops the current loop to 0.3 half a second from now.
                Invoke("AdjustSFXBGMVolumes", p_delay);
            }
            else
            {
                AdjustSFXBGMVolumes();
            }
        }
        // The duck above is already set up even when the alternate index is out of range and the
        // call returns here.
        if (p_alternateSource >= 0)
        {
            if (p_alternateSource >= m_alternateSources.Length)
            {
                return; // nonexistent alt source, bail
            }

            m_alternateSources[p_alternateSource].loop = p_isLooping;
            m_alternateSources[p_alternateSource].volume = p_sfxVolume;
            m_alternateSources[p_alternateSource].clip = m_audioClips[p_index];
            m_alternateSources[p_alternateSource].PlayDelayed(p_delay);
        }
        else
        {
            m_gameplaySource.loop = p_isLooping;
            m_gameplaySource.volume = p_sfxVolume;
            m_gameplaySource.clip = m_audioClips[p_index];
            m_gameplaySource.PlayDelayed(p_delay);
        }
    }

    /// <summary>
    /// Returns 0 for a name not in m_sfxIndices.
    /// </summary>
    public float GetClipTime(string clipName)
    {
        int index = GetClipIndex(clipName);
        if (index == -1)
        {
            return 0f;
        }

        return m_audioClips[index].length;
    }
    
    /// <summary>
    /// Same as PlayGameplayClipAtIndex after turning the name into an index; an unknown name plays
    /// nothing and leaves the music volume unchanged.
    /// </summary>
    public void PlayGameplayClipAtName(string clipName,
                                       float p_delay = 0f, 
                                       float p_bgmVolume = 1f, 
                                       float p_sfxVolume = 1f,
                                       bool p_isLooping = false,
                                       int p_alternateSource = -1, // uses regular SFX source
                                       bool p_delayedBGMVolume = true
    )
    {
        if (!GameData.GetSettings().sfx)
        {
            return;
        }
        
        int index = GetClipIndex(clipName);
        if (index == -1)
        {
            return;
        }

        if (p_bgmVolume != 1f)
        {
            m_bgmVolume = p_bgmVolume;
            
            if (p_delayedBGMVolume)
            {
                Invoke("AdjustSFXBGMVolumes", p_delay);
            }
            else
            {
                AdjustSFXBGMVolumes();
            }
        }
        
        if (p_alternateSource >= 0)
        {
            if (p_alternateSource >= m_alternateSources.Length)
            {
                return; // nonexistent alt source, bail
            }

            m_alternateSources[p_alternateSource].loop = p_isLooping;
            m_alternateSources[p_alternateSource].volume = p_sfxVolume;
            m_alternateSources[p_alternateSource].clip = m_audioClips[index];
            m_alternateSources[p_alternateSource].PlayDelayed(p_delay);
        }
        else
        {
            m_gameplaySource.loop = p_isLooping;
            m_gameplaySource.volume = p_sfxVolume;
            m_gameplaySource.clip = m_audioClips[index];
            m_gameplaySource.PlayDelayed(p_delay);
        }
    }
    
    /// <summary>
    /// True when the main source or any alternate source is playing.
    /// </summary>
    public bool IsPlayingSFX()
    {
        if (m_gameplaySource.isPlaying)
        {
            return true;
        }
        
        for (int i = 0; i < m_alternateSources.Length; i++)
        {
            if (m_alternateSources[i].isPlaying)
            {
                return true;
            }
        }

        return false;
    }
	
    /// <summary>
    /// The flag is set after the fade starts. On the next frame every running fade of the current
    /// loop sees it, snaps its source to m_bgmSFXVolume and ends, so the duck lands almost at once
    /// instead of easing.
    /// </summary>
    private void AdjustSFXBGMVolumes()
    {
        // The ducked level is kept separately so Update can restore m_bgmVolume without losing it.
        this.m_bgmSFXVolume = this.m_bgmVolume;
        this.ToneBGMVolume(this.m_bgmVolume, 1f);
        this.m_bgmVolumeNeedsReset = true;
    }

    /// <summary>
    /// Example: start 2, end 4 plays 3, 4, 2, 3 on successive calls.
    /// </summary>
    public void PlayNextInSequence()
    {
        m_cursor++;
        if (m_cursor > m_sequenceEnd)
        {
            m_cursor = m_sequenceStart;
        }
		
        PlayGameplayClipAtIndex(m_cursor);
    }
	
    /// <summary>
    /// Both sources are resolved before m_playing changes, so oldSource is the loop that was
    /// playing.
    /// </summary>
    public void TransitionBGMLoopTo(BgmLoop p_loop, float p_crossFadeTime = 5f)
    {
        if (!GameData.GetSettings().bgm)
        {
            return;
        }
        
        AudioSource newSource = GetAudioSource(p_loop);
        AudioSource oldSource = GetAudioSource(m_playing);
		
        // Set before the fades start, so the outgoing source is no longer the current loop and a
        // pending duck will not snap it.
        m_playing = p_loop;
		
        // The new loop fades to m_bgmVolume, which is the ducked level if a duck is active.
        // Passing None gives a null source and only fades the old loop out.
        if (newSource && newSource.clip)
        {
            if (!newSource.isPlaying)
            {
                newSource.Play();
            }

            StartCoroutine(LerpAudioSourceVolume(newSource, m_bgmVolume, p_crossFadeTime));
        }
		
        // The old loop is faded to zero but not stopped; moving to the same loop only refades it.
        if (oldSource && oldSource.clip && oldSource != newSource)
        {
            StartCoroutine(LerpAudioSourceVolume(oldSource, 0f, p_crossFadeTime));
        }
    }
	
    /// <summary>
    /// An index beyond an array leaves that source's clip as it was; the index is stored anyway.
    /// </summary>
    public void SwitchBgmSet(int p_index)
    {
        if (p_index < m_baseClips.Length)
        {
            m_bgmBase.clip = m_baseClips[p_index];
        }
        if (p_index < m_succeedClips.Length)
        {
            m_bgmSucceed.clip = m_succeedClips[p_index];
        }
        if (p_index < m_doneClips.Length)
        {
            m_bgmDone.clip = m_doneClips[p_index];
        }
        this.m_bgmSetIndex = p_index;
    }

    /// <summary>
    /// Makes Base the current loop, fades it in and starts the succeed loop silently.
    /// </summary>
    public void StartBGM(float p_bgmMaxVolume = 1f, float p_bgmFadeInTime = 3f)
    {		
        if (!GameData.GetSettings().bgm)
        {
            return;
        }
        
        m_playing = BgmLoop.Base;
	
        this.m_bgmMaxVolume = p_bgmMaxVolume;
        m_bgmVolume = m_bgmMaxVolume;
		
        // The done source is preset to full volume, so a later transition to Completed starts it
        // at that level.
        m_bgmDone.volume = m_bgmMaxVolume;

        if (m_bgmBase.clip)
        {
            if (p_bgmFadeInTime <= 0f)
            {
                m_bgmBase.volume = p_bgmMaxVolume;
                m_bgmBase.Play();
            }
            else
            {
                // The fade starts from the ducked level, which is 0 unless a duck has changed it.
                m_bgmBase.volume = m_bgmSFXVolume;
                m_bgmBase.Play();
                StartCoroutine(LerpAudioSourceVolume(m_bgmBase, m_bgmMaxVolume, p_bgmFadeInTime));
            }
        }
        
        // Started at zero so a transition to Succeeding only needs a volume fade.
        if (m_bgmSucceed.clip)
        {
            m_bgmSucceed.volume = 0f;
            m_bgmSucceed.Play();
        }
    }

    /// <summary>
    /// Pauses each source that has a clip; a second call while paused does nothing.
    /// </summary>
    public void PauseAllAudio()
    {
        if (this.m_isPaused)
        {
            return;
        }
        
        m_isPaused = true;
        
        if (m_gameplaySource.clip)
        {
            m_gameplaySource.Pause();
        }
		
        for(int i = 0; i < m_alternateSources.Length; ++i)
        {
            if (m_alternateSources[i].clip)
            {
                m_alternateSources[i].Pause();
            }
        }
		
        if (m_bgmBase.clip)
        {
            m_bgmBase.Pause();
        }
        
        if (m_bgmSucceed.clip)
        {
            m_bgmSucceed.Pause();
        }
        
        if (m_bgmDone.clip)
        {
            m_bgmDone.Pause();
        }
    }
    
    /// <summary>
    /// Mirrors PauseAllAudio and only acts when paused.
    /// </summary>
    public void ResumeAllAudio()
    {
        if (!m_isPaused)
        {
            return;
        }
        
        m_isPaused = false;
		
        if (m_gameplaySource.clip)
        {
            m_gameplaySource.UnPause();
        }
		
        for(int i = 0; i < m_alternateSources.Length; ++i)
        {
            if (m_alternateSources[i].clip)
            {
                m_alternateSources[i].UnPause();
            }
        }
		
        if (m_bgmBase.clip)
        {
            m_bgmBase.UnPause();
        }
        
        if (m_bgmSucceed.clip)
        {
            m_bgmSucceed.UnPause();
        }
        
        if (m_bgmDone.clip)
        {
            m_bgmDone.UnPause();
        }
    }

    /// <summary>
    /// Fades only the current loop; with m_playing None nothing happens.
    /// </summary>
    public void ToneBGMVolume(float p_percent, float p_time)
    {
        if (!GameData.GetSettings().bgm)
        {
            return;
        }
		
        if (m_playing == BgmLoop.Base)
        {
            StartCoroutine(LerpAudioSourceVolume(m_bgmBase, p_percent, p_time));
        }
        else if (m_playing == BgmLoop.Succeeding)
        {
            StartCoroutine(LerpAudioSourceVolume(m_bgmSucceed, p_percent, p_time));
        }
        else if (m_playing == BgmLoop.Completed)
        {
            StartCoroutine(LerpAudioSourceVolume(m_bgmDone, p_percent, p_time));
        }
    }
	
    /// <summary>
    /// Fades p_source from its volume at the start to p_toVolume over p_time seconds, one step per
    /// frame.
    /// </summary>
    private IEnumerator LerpAudioSourceVolume(AudioSource p_source, float p_toVolume, float p_time)
    {
        float timer = 0f;
        float fromVolume = p_source.volume;
        while (timer <= p_time)
        {
            // A pending duck overrides the fade of the current loop only; other sources (a loop
            // fading out of a crossfade, FadeSFXSource) carry on to their target.
            if (m_bgmVolumeNeedsReset && p_source == GetAudioSource(m_playing))
            {
                p_source.volume = m_bgmSFXVolume;
                break;
            }
            else
            {
                // Example: from 0 to 1 over 2 s, at timer 1 s the eased value of 0.5 is applied.
                p_source.volume = Mathf.Lerp(
                    fromVolume, p_toVolume, GGEaseFunctions.CubicEaseInOut(timer / p_time));
                yield return null;
                // Time advances after the yield, so the first step runs in the same frame as
                // StartCoroutine at the starting volume.
                timer += Time.deltaTime;
            }
        }
    }
	
    /// <summary>
    /// Returns null for None, which callers check before use.
    /// </summary>
    private AudioSource GetAudioSource(BgmLoop p_loop)
    {
        switch (p_loop)
        {
            case BgmLoop.Base:
                return m_bgmBase;
            case BgmLoop.Succeeding:
                return m_bgmSucceed;
            case BgmLoop.Completed:
                return m_bgmDone;
			default:
				return null;
        }
    }
    
    /// <summary>
    /// Returns -1 for an unknown name; callers treat that as nothing to play.
    /// </summary>
    private int GetClipIndex(string key)
    {
        if (m_sfxIndices.ContainsKey(key))
        {
            return m_sfxIndices[key];
        }
        return -1;
    }
}
