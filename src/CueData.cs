/*
 * Serializable per-cue record of display, stat and purchase data, editable in the Unity inspector.
 */
using UnityEngine;
using System;

[Serializable]
public struct CueData
{
	public string name;
	public Sprite sprite;
	[Space]
	public int stars;
	public float force;
	public float aim;
	public bool bought;
	public int particleSystemIndex;
}
