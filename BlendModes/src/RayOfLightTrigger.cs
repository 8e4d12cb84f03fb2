/*
 * Relays the light beam's trigger contacts by tag. Ships get Boat.OnLight, monsters get LightOn on
 * their parent's MonsterController, and menu items get GazeButton gaze enter or exit. Each exit
 * undoes what the matching enter started.
 */
using UnityEngine;

public class RayOfLightTrigger : MonoBehaviour {
    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Ship")) {
            other.gameObject.GetComponent<Boat>().OnLight(true);
        }
        else if (other.CompareTag("Monster")) {
            // The tagged collider sits on a child, so the controller is looked up on its parent.
            other.transform.parent.GetComponent<MonsterController>().LightOn(true);
        }
        else if (other.CompareTag("Menu")) {
            other.transform.GetComponent<GazeButton>().OnGazeEnter();
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.CompareTag("Ship")) {
            other.GetComponent<Boat>().OnLight(false);
        }
        else if (other.CompareTag("Monster")) {
            other.transform.parent.GetComponent<MonsterController>().LightOn(false);
        }
        else if (other.CompareTag("Menu")) {
            other.transform.GetComponent<GazeButton>().OnGazeExit();
        }
    }
}
