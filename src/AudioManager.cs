/*
 * Owns four AudioChannels: index 0 for background music, and 1 to 3 for UI, player and enemy
 * sounds. Every play call is gated on the music or sound switch. Turning a switch off stops its
 * channels, while turning it back on restarts nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class AudioManager : SingletonBehaviour<AudioManager>
{
	private const int maxChannelCnt = 4;

	public const int bgChannel = 0;

	public const int uiChannel = 1;

	public const int playerChannel = 2;

	public const int enemyChannel = 3;

	private List<AudioChannel> channel;

	private bool musicEnabled = true;

	private bool soundEnabled = true;

	public bool MusicEnabled
	{
		get
		{
			return this.musicEnabled;
		}
		set
		{
			if (value != this.musicEnabled && !value)
			{
				this.channel[0].Stop();
			}
			this.musicEnabled = value;
		}
	}

	public bool SoundEnabled
	{
		get
		{
			return this.soundEnabled;
		}
		set
		{
			if (value != this.soundEnabled && !value)
			{
				this.channel[1].Stop();
				this.channel[2].Stop();
				this.channel[3].Stop();
			}
			this.soundEnabled = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.channel = new List<AudioChannel>(4);
		this.channel.Add(new AudioChannel(this, true));
		for (int i = 1; i < 4; i++)
		{
			this.channel.Add(new AudioChannel(this, false));
		}
		// Unity gives lower priority values precedence, so player and enemy sounds (32) outrank UI
		// (64), which outranks music (128) when voices run short.
		this.channel[2].priority = 32;
		this.channel[3].priority = 32;
		this.channel[1].priority = 64;
		this.channel[0].priority = 128;
		base.gameObject.AddComponent<AudioListener>();
	}

	public void InitAudios(Action onFinished = null)
	{
		// Takes every name in the sound column of the sound table and hands them to CacheAssets,
		// passing onFinished through as the completion callback.
		IResTable table = ResTableContainer.GetBase("sound");
		string[] col = table.GetCol("sound");
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(true, "music", (Action<float>)null, onFinished, col);
	}

	public void PlaySound(int channelId, string soundFullName)
	{
		if (this.soundEnabled)
		{
			// Channel 0 is refused here because it is the two-source music channel, which PlayBg
			// drives. channelId must otherwise be 1 to 3, or the list indexer throws.
			if (channelId == 0)
			{
				Debug.Log("can't play sound in bgchannel");
			}
			else
			{
				this.channel[channelId].PlaySound(soundFullName);
			}
		}
	}

	public void PlaySoundDelay(int channelId, string soundFullName, float delaySec)
	{
		if (this.soundEnabled)
		{
			if (channelId == 0)
			{
				Debug.Log("can't play sound in bgchannel");
			}
			else
			{
				this.channel[channelId].PlaySoundDelay(soundFullName, delaySec, 1f);
			}
		}
	}

	public void PlayBg(string soundFullName, bool isLoop = true, float fadeSec = 2f, float volume = 1f)
	{
		if (this.musicEnabled)
		{
			this.channel[0].PlayMusic(soundFullName, isLoop, fadeSec, volume);
		}
	}

	public void PlayUI(string soundFullName)
	{
		if (this.soundEnabled)
		{
			this.channel[1].PlaySound(soundFullName);
		}
	}

	public void HaltAll()
	{
		for (int i = 0; i < this.channel.Count; i++)
		{
			this.channel[i].Stop();
		}
	}
}
