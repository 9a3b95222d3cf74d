using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using LocalUtils;

public class AnimationBehaviour : CoroutineBehaviour
{
	public sealed class AniInfo
	{
		public int id;				//id
		public string aniName;		//动画名字
		public AnimationState state;//动画state	
		public float speed;			//动画速率
		public string fxName;		//特效名字
		public string fxAttach;		//特效节点

		public string C
		{
			get { return fxName; }
		}

		public AniInfo(int id, string aniName, AnimationState state, float speed, string fxName, string fxAttach)
		{
			this.id = id;
			this.aniName = aniName;
			this.state = state;
			this.speed = speed;
			this.fxName = fxName;
			this.fxAttach = fxAttach;
		}
	}

	/// <summary>
	/// Id of the stun animation.
	/// </summary>
	public const int	SLEEP_ID	= 30;		//硬直动画id
	public const float	NORMAL_SPEED	= 0.5f;		//动画正常速度，只有这个才有意义
	
	Dictionary<int, AniInfo>	m_aniDict;		//动画集合
	protected AniInfo			m_aniPlaying;	//正在播放的动画

	bool m_inSleep;			//动画是否处于Sleep状态
	int	m_serial;			//当前播放动作的序列号

	protected override void Awake()
	{
		base.Awake();

		m_aniDict = new Dictionary<int, AniInfo>();
	}

	protected override void OnDisable()
	{
		// Clearing this means the first play after re-enabling always restarts, even for the same
		// id.
		m_aniPlaying = null;

		base.OnDisable();
	}

	public IEnumerator DoPlay(	int id, 
								bool needRandomTime, 
								Action<GameObject, List<ParticleSystem>> partCallBack, 
								Func<AnimationState, bool> playCallback, 
								Action endCallback, 
								bool crossFade=true,
								float speedScale=1.0f)
	{
		AniInfo info;
		if(!m_aniDict.TryGetValue(id, out info) || info.state == null)
		{
			Debug.LogError("no animation of id "+id);
			yield break;
		}

		// Captured by the effect's loop condition, so a looping effect stops once this wait ends.
		bool isPlaying = true;

		if(!string.IsNullOrEmpty(info.fxName))
		{
			if(needRandomTime)
				SingletonBehaviour<FXManager>.instance.DoPlaySingleFx(info.fxName, transform, partCallBack, ()=>{return !isPlaying;}, null, (partCallBack!=null));
			else
				SingletonBehaviour<FXManager>.instance.DoPlaySingleFx(info.fxName, transform, partCallBack, null, null, (partCallBack!=null));
		}

		Play (info, false, crossFade, speedScale);
		// Read after Play has bumped the serial, so it identifies this play only.
		int myDoing = m_serial;

		//animation.isPlaying不能用来判断ani是否播放结束，有些特效，左右两边的pos为0的时候，会导致{get{ return time <= 0.0f }}
		while(myDoing == m_serial && m_aniPlaying.state != null && m_aniPlaying.state.time < m_aniPlaying.state.length)
		{
			// The callback can end the wait early by returning false. The end callback still runs
			// afterwards.
			if(playCallback != null && !playCallback(m_aniPlaying.state))
				break;

			yield return null;
		}

		isPlaying = false;

		if(endCallback != null)
			endCallback();
	}
	
	public void DoPlay(int id, Action<AnimationState> onBegin, Func<AnimationState, bool> onEnd = null, Action onFinish = null, bool crossFade=true, float speedScale=1.0f)
	{
		StartCoroutine(_DoPlay(id, onBegin, onEnd, onFinish, crossFade, speedScale));
	}

	public string GetDebugString()
	{
		if(m_aniPlaying != null)
			return string.Format("aniName {0}, wrapMode {1}, nowTime {2}, nowNormalizedTime {3}, length {4}, speed {5}", m_aniPlaying.aniName, m_aniPlaying.state.wrapMode, m_aniPlaying.state.time, m_aniPlaying.state.normalizedTime, m_aniPlaying.state.length, m_aniPlaying.state.speed);
		return "Nothing Playing";
	}

	IEnumerator _DoPlay(int id, Action<AnimationState> onBegin, Func<AnimationState, bool> onEnd, Action onFinish, bool crossFade, float speedScale)
	{
		AniInfo info;
		if(!m_aniDict.TryGetValue(id, out info))
		{
			Debug.LogError("no animation of id "+id+","+name);
			yield break;
		}
		else if(info.state == null)
		{
			Debug.LogError(string.Format("id {0}, aniName {1} fxName {2}. info.state == null", id, info.aniName, info.fxName));
			yield break;
		}
		Play (info, false, crossFade, speedScale);
		if(onBegin != null)
			onBegin(info.state);

		// Same rule as above: any later play, or onEnd returning false, ends the wait, and
		// onFinish still runs.
		int myDoing = m_serial;

		//animation.isPlaying不能用来判断ani是否播放结束，有些特效，左右两边的pos为0的时候，会导致{get{ return time <= 0.0f }}
		while(myDoing == m_serial && m_aniPlaying.state != null && m_aniPlaying.state.time < m_aniPlaying.state.length)
		{
			if(onEnd != null && !onEnd(m_aniPlaying.state))
				break;
			
			yield return null;
		}

		if (onFinish != null)
			onFinish();

		
	}

	public bool IsPlaying(int id)
	{
		return (m_aniPlaying != null && m_aniPlaying.id == id);
	}

	void Play(AniInfo info, bool needRandomTime = false, bool crossFade=true, float speedScale=1.0f)
	{
		// Bumped on every play so that any waiting coroutine started by an earlier play sees a
		// different serial and stops waiting.
		++m_serial;
		//为了防止上一个动作正好播放完，下一个动作又是和上一个动作是一样的，那么此后的动画就会是最后一帧的状态
        if(m_aniPlaying != null && m_aniPlaying.id == info.id)
		{
			// A ClampForever clip that already finished would otherwise stay on its last frame, so
			// it is rewound in place. Its speed, fade and random start are left as they were.
			if (m_aniPlaying.state.wrapMode == WrapMode.ClampForever)
			{
				m_aniPlaying.state.time = 0;
				return;
			}
			// A looping clip that is already running is left alone rather than restarted.
			if (m_aniPlaying.state.wrapMode == WrapMode.Loop)//是否循环动作
				return;
		}
		
		m_aniPlaying = info;

		// A frozen character keeps speed 0 until woken. Otherwise the speed is NORMAL_SPEED times
		// the scale, for example 0.5 × 2 = 1.0.
		m_aniPlaying.state.speed = (m_inSleep ? 0 : NORMAL_SPEED * speedScale);
		
		//是否随机一个播放时间点
		if(needRandomTime)
		{
			float totalTime = m_aniPlaying.state.length;
			// Picks a start point anywhere within the clip's length in seconds.
			m_aniPlaying.state.time = UnityEngine.Random.Range(0, totalTime);
		}
		else
		{
			m_aniPlaying.state.time = 0;
		}
		
		if(crossFade)
			animation.CrossFade(info.aniName, 0.2f);
		else
			animation.Play(info.aniName, PlayMode.StopAll);
	}

	protected void OnSleep()
	{
		if(m_inSleep)
			return;

		m_inSleep = true;

		if(m_aniPlaying != null)
			m_aniPlaying.state.speed = 0;
	}

	protected void OnWakeUp()
	{
		if(!m_inSleep)
			return;

		m_inSleep = false;

		// Wake-up restores plain NORMAL_SPEED, so a speedScale given to the last play is not kept.
		if(m_aniPlaying != null)
			m_aniPlaying.state.speed = NORMAL_SPEED;
	}

	//只配置动作，不配置特效
	public void Play(int id, bool needRandomTime = false, bool crossFade = true)
	{
		if(m_aniPlaying != null && m_aniPlaying.id == id)
		{
			if (m_aniPlaying.state.wrapMode == WrapMode.ClampForever)
				m_aniPlaying.state.time = 0;
			else if (m_aniPlaying.state.wrapMode == WrapMode.Loop)//是否循环动作
				return;
		}

		AniInfo info;
		if(!m_aniDict.TryGetValue(id, out info) || info.state == null)
		{
			return;
		}
		
		Play(info, needRandomTime, crossFade, 1.0f);
	}

	public void Play(int id, bool needRandomTime = false, bool crossFade = true, float speedScale=1.0f)
	{
		AniInfo info;
		if(!m_aniDict.TryGetValue(id, out info) || info.state == null)
		{
			Debug.LogError ("no animation of id " + id);
			return;
		}
		
		Play(info, needRandomTime, crossFade, speedScale);
		
		// The effect keeps looping only while this id is still the current animation.
		OnFx(info, () => !IsPlaying(id), null);
	}

	public GameObject OnFx(int id, Vector3 pos, Action<GameObject, List<ParticleSystem>> playCallback, Func<bool> loopCondition, Action endCallback)
	{
		AniInfo info;
		if(!m_aniDict.TryGetValue(id, out info))
		{
			Debug.LogError("no fx of id "+id);
			return null;
		}

		GameObject obj = null;

		//需要配置特效的动作
		if(!string.IsNullOrEmpty(info.fxName))
			obj = SingletonBehaviour<FXManager>.instance.DoPlaySingleFx(info.fxName, pos, playCallback, loopCondition, endCallback, false);

		return obj;
	}

	public string GetFx(int id)
	{
		AniInfo info;
		if(!m_aniDict.TryGetValue(id, out info))
			return null;
		return info.fxName;
	}

	public AniInfo GetAni(int id)
	{
		AniInfo info;
		if(!m_aniDict.TryGetValue (id, out info))
			return null;
		return info;
	}

	public AnimationState GetAniState(int id)
	{
		AniInfo info;
		if(!m_aniDict.TryGetValue(id, out info))
		{
			Debug.LogWarning("no fx of id "+id);
			return null;
		}

		return info.state;
	}

	void OnFx(AniInfo info, Func<bool> loopCondition, Action endCallback)
	{
		//需要配置特效的动作
		if(!string.IsNullOrEmpty(info.fxName))
			SingletonBehaviour<FXManager>.instance.DoPlaySingleFx(info.fxName, transform, loopCondition, endCallback);
	}

	public bool HasAni(int id)
	{
		return m_aniDict.ContainsKey(id);
	}

	// 动画组件播放名字为aniName的动画，加入之前配置传过来的id，动画名，特效名进m_aniDict
	public void Add(int id, string aniName, float speed)
	{
		Add(id, aniName, speed, null, null);
	}

	public void SetHitShader(float localIntensity)
	{
		Utils.Traverse(transform, delegate (Transform t)
	                {
						var r = t.renderer;
						if(r != null)
						{
							// Reading renderer.material gives each renderer its own material
							// instance, so the intensity change affects only this character.
							r.material.SetFloat("_LocalIntensity", localIntensity);
						}
				});
	}

	void PrintAniDict()
	{
		Debug.Log("----------PrintAniDict----------");
		foreach(KeyValuePair<int, AniInfo> kv in m_aniDict)
			Debug.Log(string.Format("({0}, {1}, {2})", kv.Key, kv.Value.aniName, kv.Value.state));
		Debug.Log("----------EndAniDict----------");
	}

	public bool HasAniName(int id)//这个id代表 aniType
	{
		AniInfo info;
		if(!m_aniDict.TryGetValue(id, out info))
			return false;
		
		return !string.IsNullOrEmpty(info.aniName);
	}
	// 动画组件播放名字为aniName的动画，加入之前配置传过来的id，动画名，特效名进m_aniDict
	public void Add(int id, string aniName, float speed, string fxName, string fxAttach)
	{
		AniInfo info;
		if(m_aniDict.TryGetValue(id, out info))
		{
			//两次add传入的参数一样，不再add
			if(info.aniName == aniName && info.fxName == fxName)
				return;

			//否则移除再添加
			m_aniDict.Remove(id);
		}

		AnimationState state = null;
		
		if(!string.IsNullOrEmpty(aniName))
		{
			//这个动画组件播放名字为aniName的动画
			state = animation[aniName];

			//动画不存在，则添加
			if(state == null)
			{
				// A clip the component doesn't have yet is fetched from the shared cache and
				// registered under aniName.
				AnimationClip clip = SingletonBehaviour<ObjectCache>.instance.SharedObject(aniName) as AnimationClip;
				animation.AddClip(clip, aniName);//加入动画组件
				state = animation[aniName];//播放动画
			}
		}

		//加入之前配置传过来的id，动画名，特效名
		m_aniDict.Add(id, new AniInfo(id, aniName, state, speed, fxName, fxAttach));
	}


    public static AnimationBehaviour CheckComponent(GameObject go)
    {
        return Utils.GetOrAddComponent<AnimationBehaviour>(go);
    }

	#region the names the soldier code and the screens call these by
	public void A(int id, string aniName, float speed) { Add(id, aniName, speed); }
	public void B(int id, string aniName, float speed, string fxName, string fxAttach) { Add(id, aniName, speed, fxName, fxAttach); }
	public void A(int id, bool needRandomTime, bool crossFade) { Play(id, needRandomTime, crossFade); }
	public void BindAni(int id, bool needRandomTime, bool crossFade) { Play(id, needRandomTime, crossFade); }
	public void PlayLoop(int id, bool needRandomTime, bool crossFade) { Play(id, needRandomTime, crossFade); }
	public IEnumerator A(int id, bool needRandomTime, Action<GameObject, List<ParticleSystem>> partCallBack, Func<AnimationState, bool> playCallback, Action endCallback, bool crossFade = true, float speedScale = 1.0f) { return DoPlay(id, needRandomTime, partCallBack, playCallback, endCallback, crossFade, speedScale); }
	public void A(int id, Action<AnimationState> onBegin, Func<AnimationState, bool> onEnd = null, Action onFinish = null, bool crossFade = true, float speedScale = 1.0f) { DoPlay(id, onBegin, onEnd, onFinish, crossFade, speedScale); }
	public void BindAni(int id, Action<AnimationState> onBegin, Func<AnimationState, bool> onEnd = null, Action onFinish = null) { DoPlay(id, onBegin, onEnd, onFinish); }
	public void PlayOne(int id, Action<AnimationState> onBegin, Func<AnimationState, bool> onEnd = null, Action onFinish = null) { DoPlay(id, onBegin, onEnd, onFinish); }
	public void jdh() { OnSleep(); }
	public void B() { OnWakeUp(); }
	public string jdi(int id) { return GetFx(id); }
	public AniInfo jdj(int id) { return GetAni(id); }
	public AnimationState jdk(int id) { return GetAniState(id); }
	#endregion
}
