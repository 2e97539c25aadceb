/*
 * Makes a copy of a particle object next to the original, then each frame moves the copy onto this
 * object's position within the game's UI canvas and matches its z and scale.
 */
using UnityEngine;

public class ExtraStar : MonoBehaviour
{
    [SerializeField] GameObject particles;

    void Awake()
    {
        // The field is replaced by the copy, so every later frame moves the copy and not the
        // original.
        particles = Instantiate(particles, particles.transform.parent);
        particles.SetActive(true);
    }

    void Update()
    {
        particles.GetComponent<RectTransform>().anchoredPosition 
            = (Vector2)GameManager.Instance.uiCanvas.transform.InverseTransformPoint(transform.position);

        particles.GetComponent<RectTransform>().SetLocalZ(transform.position.z);
        particles.GetComponent<RectTransform>().localScale = transform.localScale;
    }
}
