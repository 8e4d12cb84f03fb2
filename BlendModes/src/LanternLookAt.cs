/*
 * Turns the object each frame to face the main camera, keeping only its yaw, clamped between 180
 * minus and plus maxAngle; maxAngle 30 allows 150 to 210.
 */
using UnityEngine;

public class LanternLookAt : MonoBehaviour
{
    private Camera cam;
    private Vector3 v;
    public float maxAngle;

    void Start () {
        cam = Camera.main;
    }

    void LateUpdate () {
        transform.LookAt(cam.transform, Vector3.up);
        v = transform.rotation.eulerAngles;
        v.x = 0;

        if (v.y< 180f - maxAngle && v.y>0)
        {
            v.y = 180f - maxAngle;
        }else if( v.y > 180f + maxAngle)
        {
            v.y = 180f + maxAngle;
        }
        
        v.z = 0;
        transform.rotation = Quaternion.Euler(v);
	}
}
