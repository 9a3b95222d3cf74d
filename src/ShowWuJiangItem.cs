/*
 * Plain data holder: item name, star count and new flag.
 */
using UnityEngine;

public sealed class ShowWuJiangItem
{
    public string itemName;
    public int star;
    public bool isNew;
}
