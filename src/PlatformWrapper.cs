/*
 * Static helpers that compare Application.platform with iOS, Android or the Windows and macOS
 * editors, and find the scene object named LevelBehaviour and its component.
 */
using UnityEngine;


public sealed class PlatformWrapper
{
    public static bool IsIOS(){
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }
    public static bool IsAndriod(){
        return Application.platform == RuntimePlatform.Android;
	}
    public static bool IsEditor()
    {
        return Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor;
    }

    public static GameObject FindLevelBehaviourObj
    {
        get { return GameObject.Find("LevelBehaviour"); }
    }

    public static LevelBehaviour FindLevelBehaviour
    {
        // Throws when no active object named LevelBehaviour exists, because the null from Find is
        // used directly.
        get { return FindLevelBehaviourObj.GetComponent<LevelBehaviour>(); }
    }
}
