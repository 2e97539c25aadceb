using UnityEngine;

/// <summary>
/// Marks the move-ball cross under a ball, so Ball can find it and PowerupManager can show it.
/// </summary>
public class BallMoveCross : MonoBehaviour
{
}
