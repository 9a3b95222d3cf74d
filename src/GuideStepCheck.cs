/// <summary>
/// Shared instance whose ShowGuideUI asks NewGuideController to run CheckGuide.
/// </summary>
public sealed class GuideStepCheck
{
	public static readonly GuideStepCheck instance = new GuideStepCheck();

	public void ShowGuideUI()
	{
		SingletonBehaviour<NewGuideController>.instance.CheckGuide();
	}
}
