/// <summary>
/// Defines two integer constants, WaitFor and End_CB, with distinct values.
/// </summary>
public class RoutineId_CB {
	public const int WaitFor = 1;
	public const int End_CB = 2;
}
