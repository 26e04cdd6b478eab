/// <summary>
/// NONE is -1, so the zero default is PRACTICE, not NONE.
/// </summary>
public enum GameMode
{
	NONE = -1,
	PRACTICE = 0,
	STORY = 1,
	FULLNIGHT = 2
}
