
public sealed class WindowManager : SingletonBehaviour<WindowManager>
{
	/// <summary>
	/// Closes the window on top, going back to the one under it.
	/// </summary>
	public void CloseTopUI()
	{
		UIController controller = SingletonBehaviour<UIController>.instance;
		controller.ReturnBack(controller.uiManager.gameObject);
	}
}
