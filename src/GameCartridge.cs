/*
 * Cartridge bit flags that combine with OR, e.g. FINALFIESTA|SINATRA stores 1+8=9.
 */
using System;
[Flags]
public enum GameCartridge
{
	NONE = 0,
	FINALFIESTA = 1,
	HOVERJUNKERS = 2,
	BATTLEBROS = 4,
	SINATRA = 8,
	GHOULS = 16,
	TRIPLETIGER = 32,
	WHALING = 64,
	PIZZABOY = 128,
	DESSERTBOSS = 256
}
