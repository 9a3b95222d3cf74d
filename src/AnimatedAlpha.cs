using UnityEngine;

/// <summary>
/// Simple script that fades the panel's alpha.
/// </summary>

public sealed class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;

	UIWidget mWidget;
	UIPanel mPanel;

	void Awake ()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		// Applies the value at once so the first rendered frame already uses it.
		Update();
	}

	/// <summary>
	/// Either component may be absent; each present one is overwritten every frame.
	/// </summary>
	void Update ()
	{
		if (mWidget != null) mWidget.alpha = alpha;
		if (mPanel != null) mPanel.alpha = alpha;
	}
}
