using UnityEngine;

/// <summary>
/// This class is for the shoot-button.
/// </summary>
public class Shoot : MonoBehaviour
{
    [SerializeField]
    private GameObject Stickman;

    [SerializeField]
    private GameObject Paper;

    [SerializeField]
    private GameObject Parent;

    [SerializeField]
    private AudioClip shoot;

    void OnMouseDown()
    {
        if (Manager.gameStarted)
        {
            AudioSource.PlayClipAtPoint(shoot, Camera.main.transform.position, Manager.volume);

            //Spawns new Papers, which are controlled by Stickman.
            GameObject paper = Instantiate(Paper, Stickman.transform.position, transform.rotation, Parent.transform);

            // The force points from this button toward the cursor, not from the stickman. It grows
            // with distance, so farther clicks shoot harder.
            paper.GetComponent<Rigidbody2D>().AddForce((Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position) * 100);
        }
    }
}
