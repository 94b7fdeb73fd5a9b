using UnityEngine;

/// <summary>
/// Manages the behaviour of stickman and the inputs.
/// </summary>
public class Stickman : MonoBehaviour
{
    [SerializeField]
    private GameObject LeftCollider;

    [SerializeField]
    private GameObject RightCollider;

    [SerializeField]
    private float movespeed;

    [SerializeField]
    private GameObject CameraObj;

    [SerializeField]
    private GameObject GameManager;

    [SerializeField]
    private GameObject PlayerNameInputField;

    [SerializeField]
    private AudioClip Fallsound;

    private bool eingeholt;
    private bool heruntergefallen;
    private bool endscreenOpened;

    public int jumpheigth = 500;
    public static bool InputTypeGyro;

    // Start is called before the first frame update
    void Start()
    {
        eingeholt = false;
        heruntergefallen = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Input is ignored while paused (timeScale 0) or before the start, but the fall and death
        // checks still run.
        if (Manager.gameStarted && Time.timeScale != 0)
        {
            CheckForInput();
        }
        IsFalling();
        IsDead();
    }

    private void CheckForInput()
    {
        Gyroscope gyro = Input.gyro;

        if (!InputTypeGyro)     //buttons
        {
            gyro.enabled = false;
            // If both sides are pressed, left wins.
            if (LeftCollider.GetComponent<Pad_IsPressed>().isPressed || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) //from left
            {       
                //Moves Stickman into the left
                transform.position = new Vector2(transform.position.x - Time.deltaTime * movespeed, transform.position.y);
            }
            else if (RightCollider.GetComponent<Pad_IsPressed>().isPressed || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))    //from right
            {      //Moves Stickman into the right
                transform.position = new Vector2(transform.position.x + Time.deltaTime * movespeed, transform.position.y);
            }
        }
        else //gyro
        {
            gyro.enabled = true;
            // This is not scaled by deltaTime. A tilt of 0.4 moves 0.1 units every frame.
            transform.position = new Vector2(transform.position.x + Input.acceleration.x / 4, transform.position.y);
        }

        // Crossing one edge by 0.5 wraps the stickman to just beyond the other edge. This assumes
        // the camera is at x = 0.
        if (transform.position.x - 0.5 > Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x)
        {
            transform.position = new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x * -1 - 0.5f, transform.position.y);
        }
        else if (transform.position.x + 0.5 < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x * -1)
        {
            transform.position = new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x + 0.5f, transform.position.y);
        }
    }

    /// <summary>
    /// Every jump has to end with a fall, that's what this method does.
    /// </summary>
    private void IsFalling()
    {
        if(GetComponent<Rigidbody2D>().velocity.y < 0)
        {
            GetComponent<Animator>().SetBool("Trampolin", false);
            GetComponent<Animator>().SetBool("Fallend", true);
            GetComponent<Animator>().SetBool("Fliegend", false);
        }
    }

    /// <summary>
    /// If player falls into the ground, it rises as well as the screen, if the player is deeper than the screen.
    /// </summary>
    private void IsDead()
    {
        // heruntergefallen makes the fall sound play once, when the stickman drops 10 units below
        // the camera.
        if (transform.position.y < CameraObj.transform.position.y - 10 && !heruntergefallen)
        {
            heruntergefallen = true;
            AudioSource.PlayClipAtPoint(Fallsound, Camera.main.transform.position, Manager.volume*2);
        }

        if(heruntergefallen && !eingeholt)
        {
            // The camera sinks 40 units per second until it is within 2 units above the player.
            // Then the ad is shown once.
            if (CameraObj.transform.position.y - 2 > transform.position.y)
            {
                CameraObj.transform.position = new Vector3(CameraObj.transform.position.x, CameraObj.transform.position.y - Time.deltaTime * 40, CameraObj.transform.position.z);
            }
            else
            {
                //Waits until the player is above the ground.
                GameManager.GetComponent<Ads>().ShowAd();
                eingeholt = true;
            }
        }

        // The body is made static so it stops falling, and endscreenOpened keeps the end screen
        // from opening again.
        if(eingeholt && !endscreenOpened)
        {
            //Opens the Endscreen.
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            GameManager.GetComponent<Manager>().OpenEndscreen();
            endscreenOpened = true;
        }
    }

    //This call by an event.
    public void StickmanDead()
    {
        GetComponent<BoxCollider2D>().enabled = false;
    }
}
