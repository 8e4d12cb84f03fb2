/*
 * Turns the object to face the way it has moved, or the opposite way when inverse is set, easing
 * toward that heading each frame.
 */
using UnityEngine;

public class LookAtMovementDirection : MonoBehaviour {
    private Vector3 prevPosition;

    private Vector3 movDirection;

    private Quaternion lookAt;

    public bool inverse;

    [Range(0f, 10f)] public float speedRotation = 2f;

    // Use this for initialization
    void Start() {
        prevPosition = transform.position;
    }

    // Update is called once per frame
    void Update() {
        if (inverse)
            movDirection = prevPosition - transform.position;
        else
            movDirection = transform.position - prevPosition;

        // prevPosition only updates once movement reaches 0.01 units, so slow motion accumulates
        // over frames instead of being ignored.
        if (movDirection.magnitude >= 0.01f) {
            lookAt = Quaternion.LookRotation(movDirection, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookAt, Time.deltaTime * speedRotation);
            prevPosition = transform.position;
        }
    }
}
