/// <summary>
/// Four task kinds with explicit values zero to three, with OneTask first.
/// </summary>
public enum ETaskType
{
	OneTask = 0,
	RENWU = 1,
	ZHUXIAN = 2,
	Multi = 3,
}
