/*
 * Two serializable data classes hold game progress, unlocks and player settings. Their values are
 * public fields and have no logic. The field initializers give the defaults that a new instance
 * starts with.
 */
using System;
using UnityEngine;

[Serializable]
public class DSGameData
{
	public int trophyMask;
	public int totalScore;
	public int highScore;
	public int dogHit;
	public bool isCopsCalled;

	public bool hasBeenInDream;
	public bool hasBeenFilmed;
	public int vhsMask;
	public int cartridgeMask;

	/// <summary>
	/// Both hours start at -1, a value outside any hour a clock counts from zero.
	/// </summary>
	public int gameHour = -1;
	public int lastGameHour = -1;

	public int skipButtonsMask;
	//Controls Stuff
	public int difficulty = 1;
	public bool isRightHanded = true;
	public bool isLightgunPerif;
	public float masterVolume = 0.6f;
	//Display Stuff
	public int quality;
	public int resX;
	public int resY;
	public int aliasing = 4;
	public bool motionBlur = true;
	public bool bloom = true;
	public bool fisheye = true;
	//Mouse Stuff
	public int mouseSensitivityNew;
	public bool isInverted;
	//Joy Stuff
	public int joySensitivityNew = 3;
	public int inpsectNum;
	public bool currSmooth;

	public DSGameData()
	{
	}
}

/// <summary>
/// These flags start false, so every card and background begins locked. Only isAdaptiveOn starts
/// true.
/// </summary>
[Serializable]
public class DSGameExtraData
{
	public bool isRevovlerOn;
	public bool isAdaptiveOn = true;

	public bool beyondDuckSeason;

	public bool seenBeyond;

	//cards
	public bool card_monkey;
	public bool card_cat;
	public bool card_candle;
	public bool card_dice;
	public bool card_entity;
	//beyond backgrounds
	public bool bds_finalFiesta;
	public bool bds_pizzaBoy;
	public bool bds_dessertBoss;
	public bool bds_ghouls;
	public bool bds_hoverJunkers;
	public bool bds_whales;
	public bool bds_battleBros;
	public bool bds_sinatra;
	public bool bds_monkeyDomain;
	public bool bds_throneRoom;
	public bool bds_tripleTiger;

	public DSGameExtraData()
	{
	}
}
