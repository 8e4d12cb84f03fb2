/*
 * Writes refPoint's position into lightMat's _PointPos once at start; later moves are not picked
 * up.
 */
using UnityEngine;

public class SpotMaterialHelper : MonoBehaviour {
    public Material lightMat;
    public Transform refPoint;

    // Use this for initialization
    void Start() {
        lightMat.SetVector("_PointPos", refPoint.position);
    }
}
