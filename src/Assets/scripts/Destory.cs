/*
 * Destroys its object once DestroyTimeInSec of scaled game time has passed.
 */
using UnityEngine;

public class Destory : MonoBehaviour
{
    public float DestroyTimeInSec;
    float timer;

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > DestroyTimeInSec)
            Destroy(this.gameObject);
    }
}
