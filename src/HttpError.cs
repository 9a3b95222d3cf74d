/// <summary>
/// Empty class with no members; instances carry no data of any kind.
/// </summary>
public sealed class HttpError
{
}
