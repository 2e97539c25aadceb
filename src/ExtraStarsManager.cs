/*
 * A singleton whose star field holds its first child, which is read in Awake.
 */
using UnityEngine;

public class ExtraStarsManager : MonoBehaviour
{

    public static ExtraStarsManager Instance {  get; private set; }

    [HideInInspector] public GameObject star;

    void Awake()
    {
        Instance = this;
        star = transform.GetChild(0).gameObject;
    }
}
