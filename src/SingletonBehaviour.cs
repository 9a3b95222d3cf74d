/*
 * Gives each MonoBehaviour subclass T a static instance, set when it wakes and kept across scene
 * loads; outside the editor, extra T objects are reported by a logged error.
 */
using System;
using UnityEngine;


/// <summary>
/// 要继承的Singleton的类必须实现protected的构造函数
/// </summary>
internal sealed class MultiObjectsOfSingletonBehaviourCreated<T> : Exception where T : SingletonBehaviour<T>
{
	public MultiObjectsOfSingletonBehaviourCreated()
		: base ("Multi objects of Singleton Behaviour " + typeof(T) + " has been Created.")
	{

	}

	public static void Check(){
		// Skipped in the editor; elsewhere duplicates are only logged, never thrown.
		if(Application.isEditor){
			return;
		}

		UnityEngine.Object[] targets = UnityEngine.Object.FindObjectsOfType(typeof (T));
			
		if(targets.Length > 1){
			Debug.LogError("Multi objects of singleton behaviour type " + typeof(T) + " has been created." + "Count:" + targets.Length);
		}
	}
}

public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
	private static T _instance;

	protected SingletonBehaviour(){}

	public static T instance{get{return _instance;}}


	protected virtual void Awake(){
		MultiObjectsOfSingletonBehaviourCreated<T>.Check();
		// A later duplicate still overwrites the instance after being reported.
		_instance = (T)this;
		GameObject.DontDestroyOnLoad(this.gameObject);

	}
}
