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
    public void ChangePositioningInScreenView(Vector2 worldPosition) {
        point = Camera.main.ScreenToViewportPoint(new Vector2(worldPosition.x, worldPosition.y));
        PerformPositioning();
    }


    /// <summary>
    /// Moves the object to the stored viewport point through the main camera.
    /// </summary>
    private void PerformPositioning() {
        Vector3 tmp = Camera.main.ViewportToWorldPoint(point);
        transform.position = tmp;
    }
}
