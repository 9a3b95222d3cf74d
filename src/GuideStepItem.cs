/*
 * Plain holder pairing a clickable GameObject with a finished flag and an Action.
 */
using System;
using UnityEngine;

/// <summary>
/// 引导中要点击的一个对象和它的点击处理.
/// </summary>
public sealed class GuideStepItem
{
	public GameObject clickObj;
	public bool finished;
	public Action onClick;
}
