/*
 * Lightning animation choices: none, random, loop or ping-pong.
 */
using System;
namespace DigitalRuby.LightningBolt
{
	public enum LightningBoltAnimationMode
	{
		None,
		Random,
		Loop,
		PingPong
	}
}
