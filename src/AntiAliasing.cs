/// <summary>
/// Anti-aliasing setting; each value is the sample count that DSGameData.aliasing stores and
/// QualitySettings.antiAliasing takes (0, 2, 4, 8).
/// </summary>
public enum AntiAliasing
{
	DISABLED = 0,
	TWO = 2,
	FOUR = 4,
	EIGHT = 8
}
