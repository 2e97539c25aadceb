/*
 * Serializable per-level record combining menu difficulty, star scores, tries, white ball position
 * and pot types, with the ball position hidden from the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public struct LevelDataSerializable
{
	public LevelDataForMenu levelDataForMenu;
	public StarsScores starsScores;

	[HideInInspector] public Vector2 whiteBallPos;

	[SerializeField]
	public int tries;

    [Header("Don't touch")]
	[SerializeField]
	public int[] potTypes;
}
