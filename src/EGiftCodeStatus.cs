/// <summary>
/// Seven gift code results. Success is zero and the failures follow as one to six.
/// </summary>
public enum EGiftCodeStatus
{
	
	Success,
	
	NotExist,
	
	ReceivedSameType,
	
	NoCount,
	
	WrongChannel,
	
	InvalidDate,
	
	NotOpen,
}
