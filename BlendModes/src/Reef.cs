/*
 * Pulls ships that stay inside its trigger toward its centre, harder the closer they get. It also
 * rolls them toward the reef's side and damages them inside radiusMin.
 */
using UnityEngine;

public class Reef : MonoBehaviour {
    public float radiusMax;
    public float radiusMin;

    public float accelerationMax;
    public float accelerationMin;

    private Vector3 moveDirection;
    private float magnitude;
    private float distance;
    private Vector3 rotation;
    private float rotD;
    private float rotMagnitude;
    private Quaternion lookAt;

    private float charge;

    // Start is called before the first frame update
    void Start() {
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, radiusMax);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radiusMin);
    }

    private void OnTriggerStay(Collider other) {
        if (other.CompareTag("Ship")) {
            // Vector from ship to reef, so adding it moves the ship inward; the sign of its x
            // picks a roll of -40 or 40 degrees.
            moveDirection = transform.position - other.transform.position;
            if (moveDirection.x < 0) {
                rotD = -40;
            }
            else {
                rotD = 40;
            }

            moveDirection.Normalize();

            distance = Vector3.Distance(transform.position, other.transform.position);

            if (distance < radiusMax) {
                // Lerp clamps t, so the pull is accelerationMax at or inside radiusMin and falls
                // to accelerationMin at radiusMax. For example, radiusMin 1, radiusMax 3 and
                // distance 2 give t 0.5 and the midpoint.
                magnitude = Mathf.Lerp(accelerationMax, accelerationMin, (distance - radiusMin) / (radiusMax - radiusMin));

                lookAt = other.GetComponent<Boat>().lookAt;

                rotation = lookAt.eulerAngles;

                // The roll fades out toward radiusMax: with charge 0, rotD 40 and t 0.5, the z
                // angle is 40 × 0.5 = 20.
                rotation.z = Mathf.Lerp(rotD, 2 * rotD / 3, charge) *
                             Mathf.Lerp(1, 0, (distance - radiusMin) / (radiusMax - radiusMin));

                other.GetComponent<Boat>().lookAt = Quaternion.Euler(rotation);
            }
            else {
                magnitude = 0;
            }

            // fixedDeltaTime matches the physics step in which OnTriggerStay runs.
            moveDirection = moveDirection * magnitude * Time.fixedDeltaTime;
            other.transform.position += moveDirection;
            other.GetComponent<Boat>().OnReefEnter();

            if (Vector3.Distance(transform.position, other.transform.position) < radiusMin) {
                other.GetComponent<Boat>().DamageCrash();
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Ship")) {
        }
    }
}
