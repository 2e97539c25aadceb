/*
 * Keeps a shadow sprite, spawned as a sibling, 0.04 units from the ball directly away from the
 * table centre at the ball's z; ToggleShadow hides it and stops these updates.
 */
using UnityEngine;

public class FakeShadowController : MonoBehaviour
{
    public GameObject prefab;
    private GameObject shadow;
    private GameObject table;

    private Ball ball;

    void Awake()
    {
        shadow = Instantiate(prefab);
        shadow.transform.SetParent(transform.parent);
        table = GameObject.Find("Table");

        ball = GetComponent<Ball>();
        ball.shadow = this;
    }

    public void ToggleShadow(bool tgl)
    {
        enabled = tgl;
        shadow.SetActive(tgl);
    }

    void Update()
    {
        Vector3 direction = transform.position - table.transform.position;

        direction = direction.normalized * 0.04f;

        Vector3 myPos = transform.position + direction;

        myPos.z = transform.position.z;

        shadow.transform.position = myPos;
    }
}
