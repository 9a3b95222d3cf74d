/// <summary>
/// Names the sound table and its id and sound columns.
/// </summary>
internal sealed class SoundTbl
{
	public const string soundTblName = "sound";

	public const string sound_id = "id";

	public const string sound_name = "sound";
}
