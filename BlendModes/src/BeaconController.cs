using UnityEngine;

/// <summary>
/// On the main camera: keeps where the camera's line of sight meets the sea, the plane y = 0.
/// While the camera looks level or upward, the point stays where it last was.
/// </summary>
public class BeaconController : MonoBehaviour {
    private Vector3 _hitPoint;

    void Awake() {
        UpdateHitPoint();
    }

    void Update() {
        UpdateHitPoint();
    }

    void UpdateHitPoint() {
        Vector3 direction = transform.forward;
        if (direction.y < 0) {
            _hitPoint = transform.position + direction * (-transform.position.y / direction.y);
        }
    }

    public Vector3 GetHitPoint() {
        return _hitPoint;
    }
}
