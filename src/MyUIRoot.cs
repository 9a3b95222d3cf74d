/*
 * Keeps a static list of enabled roots and gives each a uniform scale from ScaleManager at Start.
 * Broadcast sends a named message to every listed root and its children.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class MyUIRoot : MonoBehaviour
{
    public static List<MyUIRoot> list = new List<MyUIRoot>();

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }

    private void Start()
    {
        float scale = ScaleManager.instance.Scale;
        transform.localScale = new Vector3(scale, scale, scale);
    }
    public static void Broadcast(string funcName, object param)
    {
        // A null param is only logged and nothing is sent, because SendMessage treats null as if
        // no argument had been given.
        if (param == null)
        {
            Debug.LogError("SendMessage is bugged when you try to pass 'null' in the parameter field. It behaves as if no parameter was specified.");
        }
        else
        {
            for (int i = 0; i < list.Count; ++i)
            {
                MyUIRoot root = list[i];
                root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
