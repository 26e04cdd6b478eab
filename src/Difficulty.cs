/// <summary>
/// Three difficulty levels, with EASY as the zero default.
/// </summary>
public enum Difficulty
{
	EASY,
	MEDIUM,
	HARD
}
