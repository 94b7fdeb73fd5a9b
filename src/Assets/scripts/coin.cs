using UnityEngine;

/// <summary>
/// Interacts with coins in-game.
/// </summary>
public class coin : MonoBehaviour
{
    private GameObject ManagerObj;
    private GameObject StickmanObj;

    // Start is called before the first frame update
    void Start()
    {
        ManagerObj = GameObject.Find("GameManager");
        StickmanObj = GameObject.Find("stickman");
    }

    // Update is called once per frame
    void Update()
    {
        // Coins 7 units below the stickman are removed with no replacement, unlike pads.
        if (StickmanObj.transform.position.y - 7 > gameObject.transform.position.y)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any trigger counts as a collection, and it adds to both the Highscore and the Manager
        // totals.
        ManagerObj.GetComponent<Highscore>().AddCoin();
        ManagerObj.GetComponent<Manager>().AddCoin();
        Destroy(gameObject);
    }
}
