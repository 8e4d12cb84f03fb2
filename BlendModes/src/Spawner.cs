/*
 * Takes pooled boats of five sizes from BoatSpawner and launches them from this spawner's position
 * along its waypoint route. The five Instantiate methods differ only in which pool getter they
 * call. Each does nothing when the getter returns null; otherwise it activates the boat, places it
 * and hands it transformWayPoints. OnDrawGizmos draws the route in the editor.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {
    public Transform[] transformWayPoints;

    public void InstantiatePirateBoat() {
        GameObject gO = BoatSpawner.Instance.GetPirateBoat();
        if (gO != null) {
            gO.SetActive(true);
            // Integer Random.Range excludes its upper bound, so each axis offset is -1 or 0 and
            // the boat lands at one of four spots.
            gO.transform.position = transform.position + Vector3.forward * (Random.Range(-1, 1)) + Vector3.right * (Random.Range(-1, 1));
            gO.GetComponent<Boat>().SetWaypoints(transformWayPoints);
        }
    }

    public void InstantiateSmallBoat() {
        GameObject gO = BoatSpawner.Instance.GetSmallBoat();
        if (gO != null) {
            gO.SetActive(true);
            gO.transform.position = transform.position + Vector3.forward * (Random.Range(-1, 1)) + Vector3.right * (Random.Range(-1, 1));
            gO.GetComponent<Boat>().SetWaypoints(transformWayPoints);
        }
    }
    
    public void InstantiateMediumBoat() {
        GameObject gO = BoatSpawner.Instance.GetMediumBoat();
        if (gO != null) {
            gO.SetActive(true);
            gO.transform.position = transform.position + Vector3.forward * (Random.Range(-1, 1)) + Vector3.right * (Random.Range(-1, 1));
            gO.GetComponent<Boat>().SetWaypoints(transformWayPoints);
        }
    }
    
    public void InstantiateBigBoat() {
        GameObject gO = BoatSpawner.Instance.GetBigBoat();
        if (gO != null) {
            gO.SetActive(true);
            gO.transform.position = transform.position + Vector3.forward * (Random.Range(-1, 1)) + Vector3.right * (Random.Range(-1, 1));
            gO.GetComponent<Boat>().SetWaypoints(transformWayPoints);
        }
    }
    
    public void InstantiateHugeBoat() {
        GameObject gO = BoatSpawner.Instance.GetHugeBoat();
        if (gO != null) {
            gO.SetActive(true);
            gO.transform.position = transform.position + Vector3.forward * (Random.Range(-1, 1)) + Vector3.right * (Random.Range(-1, 1));
            gO.GetComponent<Boat>().SetWaypoints(transformWayPoints);
        }
    }

    
    void OnDrawGizmos() {
        // Needs at least one waypoint, since the closing line reads index 0; it joins consecutive
        // waypoints, then the first one back to the spawner.
        for (int i = 0; i < transformWayPoints.Length - 1; ++i) {
            Gizmos.DrawLine(transformWayPoints[i].position, transformWayPoints[i + 1].position);
        }

        Gizmos.DrawLine(transformWayPoints[0].position, transform.position);
    }
}
