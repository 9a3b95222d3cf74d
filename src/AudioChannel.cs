/*
 * Plays named clips from ObjectCache through one or two AudioSources added to the owner's
 * GameObject. One-shots go to the active source; on a two-source channel, music crossfades the
 * idle source in and the active one out, then swaps activeId. isHalt is cleared by each play call
 * and set by Stop, and it ends pending delayed sounds and running fades.
 */
using System.Collections;
using UnityEngine;

internal sealed class AudioChannel
{
	private AudioSource[] source;

	private int activeId;

	private bool canBlend;

	private AudioManager owner;

	/// <summary>
	/// Set while a crossfade runs; later PlayMusic calls wait on it, so fades never overlap on the
	/// same sources.
	/// </summary>
	private bool blending;

	private bool isHalt;

	public AudioChannel(AudioManager owner, bool canBlend)
	{
		if (canBlend)
		{
			this.source = new AudioSource[2];
			this.source[0] = ((Component)owner).gameObject.AddComponent<AudioSource>();
			this.source[1] = ((Component)owner).gameObject.AddComponent<AudioSource>();
		}
		else
		{
			this.source = new AudioSource[1];
			this.source[0] = ((Component)owner).gameObject.AddComponent<AudioSource>();
		}
		this.owner = owner;
		this.canBlend = canBlend;
	}

	public void PlaySound(string soundFullName, float volume = 1f)
	{
		AudioClip audioClip = SingletonBehaviour<ObjectCache>.instance.SharedObject(soundFullName) as AudioClip;
		if (audioClip == null)
		{
			Debug.LogError(string.Format("no sound with name {0}", soundFullName));
		}
		else
		{
			isHalt = false;
			source[activeId].PlayOneShot(audioClip, volume);
		}
	}

	private IEnumerator DoPlaySoundDelay(AudioClip clip, float delaySec, float volume)
	{
		if (delaySec > 0f)
		{
			yield return new WaitForSeconds(delaySec);
		}
		// Checked after the wait so that a Stop during the delay cancels the sound.
		if (!isHalt)
		{
			source[activeId].PlayOneShot(clip, volume);
		}
	}

	public void PlaySoundDelay(string soundFullName, float delaySec, float volume = 1f)
	{
		AudioClip clip = SingletonBehaviour<ObjectCache>.instance.SharedObject(soundFullName) as AudioClip;
		if (clip == null)
		{
			Debug.LogError(string.Format("no sound with name {0}", soundFullName));
		}
		else
		{
			isHalt = false;
			owner.StartCoroutine(DoPlaySoundDelay(clip, delaySec, volume));
		}
	}

	private IEnumerator DoPlayMusic(AudioClip clip, bool isLoop, float sec, float volume)
	{
		while (blending)
		{
			yield return null;
		}
		blending = true;
		// Picks the idle source: activeId 0 gives 1, and 1 gives 0.
		int anotherId = ((activeId != 0) ? 0 : 1);
		source[anotherId].clip = clip;
		source[anotherId].loop = isLoop;
		source[anotherId].Play();
		float startTime = Time.time;
		float curTime = startTime;
		float otherInitialVolume = source[activeId].volume;
		// Example: with sec 2 and volume 1, at 0.5 s in the ratio is 0.25, so the new source is at
		// 0.25 and the old one at 0.75 of its starting volume. With sec at 0 or less the loop is
		// skipped and the swap below sets full volume at once.
		while (curTime - startTime < sec && !isHalt)
		{
			float ratio = Mathf.Clamp01((curTime - startTime) / sec);
			source[anotherId].volume = ratio * volume;
			if (source[activeId].isPlaying)
			{
				source[activeId].volume = (1f - ratio) * otherInitialVolume;
			}
			yield return null;
			curTime = Time.time;
		}
		if (!isHalt)
		{
			source[activeId].Stop();
			source[activeId].clip = null;
			source[anotherId].volume = volume;
			activeId = anotherId;
		}
		else
		{
			// A halted fade drops the incoming clip and leaves activeId as it was.
			source[anotherId].Stop();
			source[anotherId].clip = null;
		}
		blending = false;
	}

	public void PlayMusic(string soundFullName, bool isLoop, float fadeSec, float volume = 1f)
	{
		// If the active source already holds a clip with this name, the call returns early, so
		// repeat calls do not restart the music.
		if (source[activeId].clip != null && source[activeId].clip.name == soundFullName)
		{
			return;
		}
		if (!canBlend)
		{
			return;
		}
		AudioClip audioClip = SingletonBehaviour<ObjectCache>.instance.SharedObject(soundFullName) as AudioClip;
		if (audioClip == null)
		{
			Debug.LogError(string.Format("no sound with name {0}", soundFullName));
		}
		else
		{
			isHalt = false;
			owner.StartCoroutine(DoPlayMusic(audioClip, isLoop, fadeSec, volume));
		}
	}

	public void Stop()
	{
		isHalt = true;
		source[activeId].Stop();
		source[activeId].clip = null;
	}

	public int priority
	{
		get
		{
			return source[activeId].priority;
		}
		set
		{
			// Both sources get the value so it still holds after a fade swaps activeId.
			if (canBlend)
			{
				source[0].priority = value;
				source[1].priority = value;
			}
			else
			{
				source[activeId].priority = value;
			}
		}
	}
}
