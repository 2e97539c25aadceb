/*
 * Serializable level data for the menu, holding one of three difficulty tiers.
 */
using System;

[Serializable]
public struct LevelDataForMenu
{
	public enum Difficulty
	{
		Easy,
		Medium,
		Hard
	}

	public Difficulty difficulty;
}
