/*
 * Scrolls this renderer's main texture vertically by one unit per second, with the x offset held
 * at 1.
 */
using UnityEngine;

public class RainbowTextureOffsetMover : MonoBehaviour
{
    private Material material;
    private float currentOffset;

    void Awake()
    {
        // Reading .material gives this renderer its own copy of the material, so other objects
        // that share it don't scroll.
        material = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        currentOffset += Time.deltaTime;
        material.SetTextureOffset("_MainTex", new Vector2(1, currentOffset));
    }
}
