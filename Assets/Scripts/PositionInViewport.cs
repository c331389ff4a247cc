using UnityEngine;

public class PositionInViewport : MonoBehaviour {

    public Vector2 point;

    // Use this for initialization
    void Start() {
        PerformPositioning();
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// The argument is treated as a screen point and stored in viewport coordinates for
    /// PerformPositioning.
    /// </summary>
    public void ChangePositioningInScreenView(Vector2 screenPosition) {
        point = Camera.main.ScreenToViewportPoint(screenPosition);
        PerformPositioning();
    }


    /// <summary>
    /// Moves the object to the stored viewport point through the main camera.
    /// </summary>
    private void PerformPositioning() {
        transform.position = Camera.main.ViewportToWorldPoint(point);
    }
}
