/// <summary>
/// Three named modes, Single, Rand and SeqLoop, numbered zero to two by default.
/// </summary>
public enum ActionType
{
	
	Single,
	
	Rand,
	
	SeqLoop,
}
