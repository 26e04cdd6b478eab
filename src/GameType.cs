/// <summary>
/// CLASSIC is -1, so the zero default is CHALLENGE.
/// </summary>
public enum GameType
{
	CLASSIC = -1,
	CHALLENGE = 0,
	TIMETRIAL = 1,
	FATDUCK = 2,
	DUCKSANITY = 3,
	SHUFFLE = 4
}
