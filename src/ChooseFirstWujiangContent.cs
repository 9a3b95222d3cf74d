/*
 * Holds one slot's name label, selection marker and an id string.
 */
using UnityEngine;

public sealed class ChooseFirstWujiangContent : MonoBehaviour
{
    public UILabel name;
    public GameObject choose;
    private string id;

    public string wujiangid
    {
        get { return id; }
        set { id = value; }
    }
}
