/*
 * Springs and trampolines placed above pads: each launches the stickman upward on contact,
 * switches his animator into the flying state and plays a sound. The object removes itself once it
 * falls far below the player.
 */
using UnityEngine;

public class Boost : MonoBehaviour
{
    private GameObject Stickman;
    [SerializeField] private int boost;
    [SerializeField] private Sprite Feder2;
    [SerializeField] private AudioClip FederSound;

    void Start()
    {
        Stickman = GameObject.Find("stickman");
    }

    void Update()
    {
        // The collider turns on only when the stickman is more than 0.9 above and off when he is
        // more than 0.9 below; between those it keeps its state, so the player passes up through
        // it and lands on it from above.
        if (Stickman.transform.position.y - 0.9 > gameObject.transform.position.y)
            gameObject.GetComponent<BoxCollider2D>().enabled = true;
        else if (Stickman.transform.position.y + 0.9 < gameObject.transform.position.y)
            gameObject.GetComponent<BoxCollider2D>().enabled = false;

        if (Stickman.transform.position.y - 7 > gameObject.transform.position.y)
            Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "stickman")
        {
            // Zeroing velocity first makes every bounce from the same boost the same height,
            // whatever speed the stickman fell at.
            Stickman.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            Stickman.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, boost));
            
            if (gameObject.tag == "Feder")
            {
                AudioSource.PlayClipAtPoint(FederSound, Camera.main.transform.position, Manager.volume);
                Stickman.GetComponent<Animator>().SetBool("Fliegend", true);
                Stickman.GetComponent<Animator>().SetBool("Fallend", false);
                Stickman.GetComponent<Animator>().SetBool("Trampolin", false);
                GetComponent<SpriteRenderer>().sprite = Feder2;
            }
            else if (gameObject.tag == "Trampolin")
            {
                AudioSource.PlayClipAtPoint(FederSound, Camera.main.transform.position, Manager.volume);
                Stickman.GetComponent<Animator>().SetBool("Fliegend", true);
                Stickman.GetComponent<Animator>().SetBool("Fallend", false);
                Stickman.GetComponent<Animator>().SetBool("Trampolin", true);
            }
        }
    }
}
