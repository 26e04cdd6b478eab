/// <summary>
/// Numbered inversely: HIGH is 0 and the default, and LOW is 2.
/// </summary>
public enum GraphicQuality
{
	LOW = 2,
	MEDIUM = 1,
	HIGH = 0
}
