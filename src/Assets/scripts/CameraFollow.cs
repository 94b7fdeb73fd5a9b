/*
 * Moves the camera up only, keeping it 2 units below the stickman with z fixed at -10.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField] private GameObject Stickman;

    void Update()
    {
        if (Stickman.transform.position.y - 2 > transform.position.y)
            transform.position = new Vector3(transform.position.x, Stickman.transform.position.y - 2, -10);
    }
}
