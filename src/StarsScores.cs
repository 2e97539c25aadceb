/*
 * Serializable trio of scores, one for each star rating.
 */
using System;

[Serializable]
public struct StarsScores
{
	public int Star1Score;
	public int Star2Score;
	public int Star3Score;
}
