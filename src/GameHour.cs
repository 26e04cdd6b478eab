/// <summary>
/// NEWGAME is -1 and NOON is 0, and each HOURn is n. The values are explicit, so the order they are
/// listed in is irrelevant.
/// </summary>
public enum GameHour
{
	NEWGAME = -1,
	NOON = 0,
	HOUR1 = 1,
	HOUR2 = 2,
	HOUR3 = 3,
	HOUR4 = 4,
	HOUR5 = 5,
	HOUR6 = 6,
	HOUR7 = 7,
	HOUR9 = 9,
	HOUR8 = 8,
	HOUR10 = 10,
	HOUR11 = 11,
	HOUR12 = 12
}
