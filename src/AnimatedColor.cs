using UnityEngine;

/// <summary>
/// This script causes the parent widget to animate its color when it's selected.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public sealed class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;

	/// <summary>
	/// RequireComponent guarantees a widget. ExecuteInEditMode applies the color in the editor too.
	/// </summary>
	UIWidget mWidget;

	void Awake () { mWidget = GetComponent<UIWidget>(); }

	// Update is called once per frame
	void Update () { mWidget.color = color; }
}
