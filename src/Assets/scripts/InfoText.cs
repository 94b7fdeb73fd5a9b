/*
 * Scrolls a UI element left at 200 units per second, jumping it back to x 3500 once it passes
 * -2500.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoText : MonoBehaviour
{
    void Update()
    {
        transform.position = new Vector2(transform.position.x - Time.deltaTime * 200,transform.position.y);
        if (transform.position.x < -2500)
        {
            transform.position = new Vector3(3500, transform.position.y);
        }
    }
}
