/*
 * Persistent singleton that plays background music on one looping AudioSource and short effect
 * clips on a pool of ten AudioSources. PlayEffectWave only queues a clip, and Update drains that
 * queue each frame by starting a coroutine for each clip on an idle source. Instance either finds
 * a SoundManager already in the scene or creates a new GameObject for one, and it calls Init in
 * both cases to add the listener and every audio source that the play methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	static SoundManager sInstance = null;
	private static GameObject sGameObject = null;
	
	/// <summary>
	/// The checks on sInstance use Unity's object truth test, so a destroyed instance counts as
	/// missing. A SoundManager placed in a scene only gets its audio sources once it is reached
	/// through this property.
	/// </summary>
	public static SoundManager Instance { get {
			
			if(!sInstance) 
			{	sInstance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

				if (sInstance)
				{
					sInstance.Init();
				}
			}
			if(!sInstance ) 
			{	sGameObject = new GameObject ("SoundManager Instance");
				sInstance = sGameObject.AddComponent<SoundManager>();
				sInstance.Init();
			}  
			return sInstance;
		} }

	void Awake()
	{
		DontDestroyOnLoad(this);
	}
	void OnApplicationQuit () {
		sInstance = null;
		sGameObject = null;
	}

	public float mfEffectWaveVolume = 0.5f;
	public float mfBGMVolume = 0.5f;

	/// <summary>
	/// Caps the number of effect clips that can sound at the same time at ten.
	/// </summary>
	private const int miEffectWaveAudioSourceCount = 10;
	public AudioSource[] maEffectWaveAudioSource;

	/// <summary>
	/// Clips requested since the last Update, and PlayEffectWave keeps a clip out if it is already
	/// waiting here.
	/// </summary>
	private Queue<AudioClip> mAudioClipPlayQueue = new Queue<AudioClip>();

	public bool mbEffectWaveMute = false;

	private AudioSource mBGMAudioSource;
	private string mCurBGMAudioClipName = null;
	public bool mbBGMMute = false;
	
	/// <summary>
	/// Each call adds another AudioListener and eleven more AudioSources to this object.
	/// </summary>
	public void Init()
	{
		gameObject.AddComponent<AudioListener>();

		maEffectWaveAudioSource = new AudioSource[miEffectWaveAudioSourceCount];

		for (int i = 0; i < miEffectWaveAudioSourceCount; i++) 
		{
			AudioSource oAudioSource = gameObject.AddComponent<AudioSource>();
			oAudioSource.rolloffMode = AudioRolloffMode.Linear;
			maEffectWaveAudioSource[i] = oAudioSource;
		}

		mBGMAudioSource = gameObject.AddComponent<AudioSource>();
		mBGMAudioSource.rolloffMode = AudioRolloffMode.Linear;

		mCurBGMAudioClipName = string.Empty;
	}

	/// <summary>
	/// Returns the first source that is not playing, or null when all ten are busy.
	/// </summary>
	private AudioSource GetEnableEffectWaveAudioSource()
	{
		for (int i = 0; i < maEffectWaveAudioSource.Length; i++) 
		{
			if (!maEffectWaveAudioSource[i].isPlaying)
				return maEffectWaveAudioSource[i];
		}

		return null;
	}

	/// <summary>
	/// Pitch is matched to Time.timeScale only once, at the start, and the clip is cleared after
	/// playback ends.
	/// </summary>
	IEnumerator PlayEffectWaveCoroutine(AudioSource oAudioSource, AudioClip oAudioClip)
	{
		oAudioSource.pitch = Time.timeScale;

		oAudioSource.clip = oAudioClip;
		oAudioSource.volume = mfEffectWaveVolume;
		
		oAudioSource.Play();
		
		while (oAudioSource.isPlaying) {
			yield return null;
		}
		
		oAudioSource.clip = null;
	}

	/// <summary>
	/// While muted, a clip is dropped rather than queued. A clip already waiting is skipped, so
	/// many requests for the same clip within one frame play it once.
	/// </summary>
	public void PlayEffectWave(AudioClip oAudioClip)
	{
		if(mbEffectWaveMute)
			return;

		AudioClip[] Clips = mAudioClipPlayQueue.ToArray();
		foreach (AudioClip oClip in Clips) 
		{
			if(oClip == oAudioClip)
				return;
		}

		mAudioClipPlayQueue.Enqueue(oAudioClip);
	}

	/// <summary>
	/// The clip loads from Resources under "Sound/BGM/". When muted, the music still starts at
	/// volume 0, so a later unmute makes it audible from its current position.
	/// </summary>
	public void PlayBGM(string AudioClipName)
	{
		if(mCurBGMAudioClipName == AudioClipName)
			return;

		if(mBGMAudioSource.isPlaying)
			mBGMAudioSource.Stop();

		AudioClip oAudioClip = Resources.Load<AudioClip>("Sound/BGM/"+AudioClipName);
		
		mBGMAudioSource.pitch = Time.timeScale;
		mBGMAudioSource.clip = oAudioClip;
		mBGMAudioSource.loop = true;

		if(mbBGMMute)
			mBGMAudioSource.volume = 0;
		else
			mBGMAudioSource.volume = mfBGMVolume;

		mBGMAudioSource.Play();
	}

	public void StopBGM()
	{
		mBGMAudioSource.Stop();
	}

	public void ChangeBGMVolume(float fBGMVolume)
	{
		mfBGMVolume = fBGMVolume;
		mBGMAudioSource.volume = fBGMVolume;
	}
	
	/// <summary>
	/// Volume changes right away only while music is playing; otherwise the flag takes effect at
	/// the next PlayBGM.
	/// </summary>
	public void SetBGMMute(bool bBGMMute)
	{
		mbBGMMute = bBGMMute;

		if(bBGMMute)
		{
			if(mBGMAudioSource.isPlaying)
				mBGMAudioSource.volume = 0;
		}
		else
		{
			if(mBGMAudioSource.isPlaying)
				mBGMAudioSource.volume = mfBGMVolume;
		}
	}

	/// <summary>
	/// Empties the whole queue in one frame. A clip dequeued when no source is idle is dropped, not
	/// retried. Mute returns early and leaves clips queued before the mute in place until it is
	/// lifted.
	/// </summary>
	void Update()
	{		
		while(mAudioClipPlayQueue.Count > 0)
		{
			// 이펙트 웨이브 사운드 음소거 On, Off
			if(mbEffectWaveMute)
				return;
			
			AudioSource oAudioSource = GetEnableEffectWaveAudioSource();
			AudioClip oAudioClip = mAudioClipPlayQueue.Dequeue();
			
			if(oAudioSource != null)
			{
				StartCoroutine( PlayEffectWaveCoroutine(oAudioSource, oAudioClip ) );
			}
		}
	}
}
