public enum HuBaoStatus
{
	UnLocked = 0,
}
