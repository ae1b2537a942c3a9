using UnityEngine;

public class Move : MonoBehaviour
{
    /// <summary>
    /// While set, a one-finger drag moves the model over the ground plane.
    /// </summary>
    public bool isOntouch = true;

    void Update()
    {
        if (isOntouch && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            Vector2 delta = Input.GetTouch(0).deltaPosition;
            transform.position += new Vector3(delta.x, 0, delta.y) * 0.005f;
        }
    }
}
