/// <summary>
/// session and normal name the rule that LevelManager writes with singleGame: missions that count in
/// normal mode.
/// </summary>
public enum MissionScope {
	allTime,
	singleGame,
	allTimeHard,
	singleGameHard,
	session = singleGame,
	normal = singleGame
}
