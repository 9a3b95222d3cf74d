/*
 * Unity component whose only member is a public list of ButtonList values.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class ButtonListContainer : MonoBehaviour {
	public List<ButtonList> buttonLists;
}
