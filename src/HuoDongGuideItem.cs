/*
 * Row data: a huodongguide table id and status 1, 2 or 3.
 */
using UnityEngine;



public sealed class HuoDongGuideItem
{
    public int id;
    public int status;
}
