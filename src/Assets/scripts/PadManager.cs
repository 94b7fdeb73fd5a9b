/*
 * Drives one pad each frame. A pad tagged "MovingPad" sweeps left and right between mirrored
 * screen edges. Its collider is switched on only once the stickman is well above it. Once the pad
 * lies more than 7 units below him, it destroys itself and has Manager create a replacement. When
 * the stickman enters its trigger, a normal pad resets his velocity and launches him by his
 * jumpheigth, and a "onetrypad" then spawns a break stone and removes itself. A "Breakpad" instead
 * turns dynamic and falls; stonebreaked makes this happen only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages behaviour of all pads.
/// </summary>
public class PadManager : MonoBehaviour
{
    [SerializeField]
    private AudioClip JumpSound;

    [SerializeField]
    private AudioClip breaksound;

    private GameObject Stickman;
    private GameObject ManagerObj;

    public float stonemovingspeed;
    private bool movingLeft = true;
    private bool stonebreaked = false;

    // Start is called before the first frame update
    void Start()
    {
        Stickman = GameObject.Find("stickman");
        ManagerObj = GameObject.Find("GameManager");
    }

    // Update is called once per frame
    void Update()
    {
        if(this.gameObject.tag == "MovingPad")
        {
            //Formation/Controlls the moving pad.
            if (movingLeft)
            {
                // The left limit is the negated world x of the screen's right edge, so the sweep
                // is symmetric about x = 0. With that edge at x = 3, the pad reverses at x = -2.25
                // and again at 2.25.
                if (this.transform.position.x - 0.75f > Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x * (-1))
                {
                    this.transform.position = new Vector2(this.transform.position.x - Time.deltaTime * stonemovingspeed, this.transform.position.y);
                }
                else
                {
                    movingLeft = false;
                }
            }

            if (!movingLeft)
            {
                if (this.transform.position.x + 0.75f < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x)
                {
                    this.transform.position = new Vector2(this.transform.position.x + Time.deltaTime * stonemovingspeed, this.transform.position.y);
                }
                else
                {
                    movingLeft = true;
                }
            }
        }

        // Between the two 0.9 thresholds the collider keeps its last state. For example, with the
        // stickman at y = 5, a pad at 4 is enabled (4.1 > 4), while a pad at 5.5 is left
        // unchanged.
        if(Stickman.transform.position.y - 0.9 > gameObject.transform.position.y)
        {
            gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if(Stickman.transform.position.y + 0.9 < gameObject.transform.position.y)
        {
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }

        if (Stickman.transform.position.y - 7 > gameObject.transform.position.y)
        {
            Destroy(gameObject);
            ManagerObj.GetComponent<Manager>().CreateNewPad();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //If Stickman steps on a Pad.
        if(collision.gameObject.name == "stickman" && gameObject.tag != "Breakpad") 
        {
            if (Manager.gameStarted)
            {
                AudioSource.PlayClipAtPoint(JumpSound, Camera.main.transform.position, Manager.volume);
            }
            else
            {
                AudioSource.PlayClipAtPoint(JumpSound, Camera.main.transform.position, Manager.volume / 3);
            }

            Stickman.GetComponent<Animator>().SetBool("Fliegend", true);
            Stickman.GetComponent<Animator>().SetBool("Fallend", false);

            // Zeroing velocity before adding force gives every bounce the same height, whatever
            // the falling speed.
            Stickman.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

            Stickman.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, collision.gameObject.GetComponent<Stickman>().jumpheigth));

            //Breaks One-Try-Pads.
            if (this.gameObject.tag == "onetrypad")
            {
                ManagerObj.GetComponent<Manager>().InitBreakstone(gameObject.transform.position);
                Destroy(gameObject);
            }
        }
        else if (collision.gameObject.name == "stickman" && gameObject.tag == "Breakpad" && !stonebreaked)
        {
            AudioSource.PlayClipAtPoint(breaksound, Camera.main.transform.position, Manager.volume);

            // A dynamic body lets gravity pull the broken pad down.
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            stonebreaked = true;
        }
    }
}
