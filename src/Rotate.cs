using UnityEngine;

public class Rotate : MonoBehaviour
{
    [SerializeField] private float speed;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // speed is in degrees per second around local Z. Zero skips the call.
        if(speed != 0) {
            transform.Rotate(new Vector3(0, 0, speed * Time.deltaTime), Space.Self);
        }
    }
}
