/*
 * Static Music_OFF and Sound_OFF flags, stored through LocalPrefs under keys of the same names;
 * each reads false until it is set.
 */
using UnityEngine;

public sealed class MusicSetting
{
    public static bool Music_OFF
    {
        get
        {
            return LocalPrefs.GetBool("Music_OFF", false);
        }
        set
        {
            LocalPrefs.SetBool("Music_OFF", value);
        }
    }

    public static bool Sound_OFF
    {
        get
        {
            return LocalPrefs.GetBool("Sound_OFF", false);
        }
        set
        {
            LocalPrefs.SetBool("Sound_OFF", value);
        }
    }
}
