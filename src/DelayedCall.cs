using System;
using UnityEngine;

/// <summary>
/// Runs an action once, some seconds later, from a short-lived object that removes itself. A scene
/// change removes it too, so the action is dropped.
/// </summary>
public class DelayedCall : MonoBehaviour
{
    private Action action;

    public static void Call(Action action, float seconds)
    {
        DelayedCall call = new GameObject("DelayedCall").AddComponent<DelayedCall>();
        call.action = action;
        call.Invoke("Run", seconds);
    }

    void Run()
    {
        action();
        Destroy(gameObject);
    }
}
