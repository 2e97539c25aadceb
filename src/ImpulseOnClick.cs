/*
 * Clicking the object while enabled gives its rigidbody an impulse of 100 along x.
 */
using UnityEngine;

public class ImpulseOnClick : MonoBehaviour
{
    private void OnMouseDown()
    {
        if(enabled)
            GetComponent<Rigidbody>().AddForceAtPosition(new Vector3(100, 0, 0), transform.position, ForceMode.Impulse);
    }

    void Start()
    {
        
    }
}
