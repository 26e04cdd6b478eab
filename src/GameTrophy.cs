/*
 * Trophy bit flags, e.g. PHONE|DOG stores 4+16=20.
 */
using System;
[Flags]
public enum GameTrophy
{
	NONE = 0,
	LIGHTGUN = 1,
	TELEVISION = 2,
	PHONE = 4,
	NUKE = 8,
	DOG = 16,
	BROKENCARTRIDGE = 32,
	CARTRIDGE = 64
}
