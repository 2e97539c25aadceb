/*
 * Forwards mouse press, drag and release on this collider to the Ball on this object or on a
 * parent.
 */
using UnityEngine;

public class BallGrab : MonoBehaviour
{
    Ball ball;

    void Awake()
    {
        ball = GetComponentInParent<Ball>();
    }

    void OnMouseDown()
    {
        ball.OnMouseDown();
    }

    void OnMouseDrag()
    {
        ball.Drag();
    }

    void OnMouseUp()
    {
        ball.OnMouseUp();
    }
}
