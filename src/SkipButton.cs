/*
 * Bit flags for skippable screens, the title and each ending; for example, TITLE|ENDING_DOG stores
 * 129.
 */
using System;
[Flags]
public enum SkipButton
{
	NONE = 0,
	TITLE = 1,
	ENDING_CANNON = 2,
	ENDING_YOU_DIE = 4,
	ENDING_FINAL_FIESTA = 8,
	ENDING_FINAL_FIESTA_DOG = 16,
	ENDING_STUCK_FOREVER = 32,
	ENDING_NUKE = 64,
	ENDING_DOG = 128,
	ENDING_PLATOON = 256
}
