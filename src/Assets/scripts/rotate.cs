using UnityEngine;

/// <summary>
/// Rotates the coin.
/// </summary>
public class rotate : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // X and z are reset to 0 and y spins 100 degrees per second.
        gameObject.transform.eulerAngles = new Vector3(0,gameObject.transform.eulerAngles.y + Time.deltaTime*100,0);
    }
}
