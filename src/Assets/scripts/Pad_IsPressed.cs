using UnityEngine;

public class Pad_IsPressed : MonoBehaviour
{
    public bool isPressed;

    /// <summary>
    /// This class is for mouse-controlls, because Stickman can be controlled be holding mouse down on one side or another.
    /// </summary>
    void OnMouseDrag()
    {
        // This runs every frame while the mouse is held on this collider.
        isPressed = true;
    }

    void OnMouseUp()
    {
        isPressed = false;
    }
}
