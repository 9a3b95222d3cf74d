/*
 * Unity component whose only member is a public list of GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class GameObjectContainer : MonoBehaviour {
	public List<GameObject> pars;
}
