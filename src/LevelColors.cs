/*
 * Serializable set of three colors, one per level difficulty tier.
 */
using System;
using UnityEngine;

[Serializable]
public struct LevelColors
{
	public Color Easy, Medium, Hard;
}
