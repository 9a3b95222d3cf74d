
/// <summary>
/// Effect levels of a hero shown in a scene (the star passed to UI3DHelper.LoadWuJiangFx).
/// </summary>
public enum SceneFxPriority
{
	// Heroes put on show (start screen, summon, boss) carry the full five-star effects.
	MainCityBottom = 5,
}
