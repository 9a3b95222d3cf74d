
/// <summary>
/// 飘字提示: 交给 FloatView 显示.
/// </summary>
public sealed class PopText
{
	public static readonly PopText instance = new PopText();

	public void Show(string text)
	{
		SingletonBehaviour<FloatView>.instance.Show(text);
	}
}
