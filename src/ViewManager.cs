
public sealed class ViewManager : SingletonBehaviour<ViewManager>
{
	/// <summary>
	/// Whether the window of view is open: the current one or one in the history under it.
	/// </summary>
	public bool HasView(TopWindow.View view)
	{
		string windowName = TopWindow.WindowName(view);
		bool found = false;
		SingletonBehaviour<UIController>.instance.tranverseEachWindow(delegate(UIManager ui)
		{
			if (ui.gameObject.name == windowName)
			{
				found = true;
			}
		});
		return found;
	}
}
