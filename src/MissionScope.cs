/// <summary>
/// Crit progress counts the plain scopes always, the Hard ones only in hard mode.
/// </summary>
public enum MissionScope {
	allTime,
	singleGame,
	allTimeHard,
	singleGameHard
}
