/*
 * Lazily creates one ScriptableObject of type T, through instance or Init, and runs AfterCreate on
 * it.
 */
using UnityEngine;

public abstract class SingletonScriptable<T> : UnityEngine.ScriptableObject where T : SingletonScriptable<T>
{

	static T _instance;

	protected abstract void OnDestroy();

	public static T instance{
		get{
			// Unity's null check also treats a destroyed object as null, so a new one is made.
			if(_instance == null){
				_instance = UnityEngine.ScriptableObject.CreateInstance<T>();
				((SingletonScriptable<T>)_instance).AfterCreate();
			}
			return _instance;
		}
	}

	
	public static void Init()
	{
		if(_instance == null){
			_instance = UnityEngine.ScriptableObject.CreateInstance<T>();
			((SingletonScriptable<T>)_instance).AfterCreate();
		}
	}


	protected virtual void AfterCreate()
	{

	}
	
	protected SingletonScriptable(){

	}

}
