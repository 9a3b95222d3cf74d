/// <summary>
/// Task type name constants; ReadMail uses its own name as the string value.
/// </summary>
public static class TaskType
{
	public const string ReadMail = "ReadMail";
}
