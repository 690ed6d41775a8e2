/*
 * Places the camera at Player's position plus the Distance offset in every late update, after
 * movement has run.
 */
using UnityEngine;

public class LerpCameraToObject : MonoBehaviour
{
    public GameObject Player;
    public float Speed = 15f;
    public Vector3 Distance = new Vector3(5, 5, 5);

    void Start()
    {

    }

    // Update is called once per frame
    void LateUpdate()
    {

        transform.position = Player.transform.position + Distance;

    }
}
