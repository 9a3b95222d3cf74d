/*
 * A singleton component whose Awake only calls the base class's Awake.
 */
using UnityEngine;

public sealed class UI3DManager : SingletonBehaviour<UI3DManager> {
	protected override void Awake() {
		base.Awake();
	}
}
