/*
 * Places the camera at a fixed offset from the player at start. Every late update it then follows
 * the player along x and z, while keeping the height at the y captured in Start, so the view never
 * moves vertically.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public float Speed = 15f;
    public GameObject player;

    Vector3 offset;
    public float x;
    public float y;

    void Start()
    {
        transform.position = player.transform.position +  new Vector3(-2, -0.2f, 1.2f);
        x = transform.position.x;
        y = transform.position.y;
        offset = transform.position - player.transform.position;
    }

    void UpdateX()
    {
        transform.position = player.transform.position + new Vector3(-2, -0.2f, 1.2f);
        x = transform.position.x;
    }

    void LateUpdate()
    {
        transform.position = player.transform.position + offset;
        transform.position = new Vector3(transform.position.x,y, transform.position.z);
    }
}
