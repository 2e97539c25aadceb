/*
 * Holds a free-form text note, edited in a multi-line inspector box.
 */
using UnityEngine;

public class Note : MonoBehaviour
{
    [TextArea]
    public string note;
}
