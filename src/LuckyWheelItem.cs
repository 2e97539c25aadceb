/*
 * Holds one wheel segment's powerup type, reward amount, and the mark that LuckyWheel measures.
 */
using UnityEngine;

public class LuckyWheelItem : MonoBehaviour
{
    public int powerupType,
        amount = 1;

    [Header("References")]
    public Transform mark;

    void Awake() { }
}
