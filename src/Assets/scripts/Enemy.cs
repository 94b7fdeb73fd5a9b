/*
 * Hazard spawned on pads that kills the stickman on contact unless he is rising fast, and is
 * destroyed by bullets.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private GameObject StickmanObj, ManagerObj;
    [SerializeField] private AudioClip Punch;

    void Start()
    {
        StickmanObj = GameObject.Find("stickman");
        ManagerObj = GameObject.Find("GameManager");
    }

    void Update()
    {
        // Once 7 units below the stickman it is removed and a new pad row is spawned, so the level
        // ahead stays filled.
        if (StickmanObj.transform.position.y - 7 > gameObject.transform.position.y)
        {
            Destroy(gameObject);
            ManagerObj.GetComponent<Manager>().CreateNewPad();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // A vertical speed of 9 or more lets the stickman pass through unharmed.
        if (collision.transform.name == "stickman" && StickmanObj.GetComponent<Rigidbody2D>().velocity.y < 9)
        {
            AudioSource.PlayClipAtPoint(Punch, Camera.main.transform.position, Manager.volume);
            StickmanObj.GetComponent<Stickman>().StickmanDead();
        }
        else if (collision.transform.tag == "Bullet")
        {
            AudioSource.PlayClipAtPoint(Punch, Camera.main.transform.position, Manager.volume);
            Destroy(gameObject);
        }
    }
}
