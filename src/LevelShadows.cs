/*
 * Serializable set of three sprites, one per level difficulty tier.
 */
using System;
using UnityEngine;

[Serializable]
public struct LevelShadows
{
	public Sprite Easy, Medium, Hard;
}
