/// <summary>
/// Sequential game ids with NONE as the zero default; unlike GameCartridge, these are not bit
/// flags.
/// </summary>
public enum ConsoleGames
{
	NONE,
	DESSERTBOSS,
	SINATRA,
	HOVERJUNKERS,
	DUCKSEASON,
	FINALFIESTA,
	BATTLEBROS,
	GHOULS,
	TRIPLETIGER,
	WHALING,
	PIZZABOY
}
