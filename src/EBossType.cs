/// <summary>
/// Two members, Yuji and Zhangjiao, numbered zero and one by default.
/// </summary>
public enum EBossType
{
	
	Yuji,
	
	Zhangjiao,
}
