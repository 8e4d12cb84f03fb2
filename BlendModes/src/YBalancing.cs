/*
 * Bobs the object on local Y along a sine wave of amplitude maxMovement around offset, keeping
 * local X and Z at zero.
 */
using UnityEngine;

public class YBalancing : MonoBehaviour
{
    public float maxMovement = 0.5f;
    public float frequencyFactor = 1f;
    public float offset;
    private Vector3 v;
    void Start()
    {
        v = Vector3.zero;
    }

   

    void LateUpdate()
    {
        v.y = offset + maxMovement * Mathf.Sin(Time.time * frequencyFactor);
        transform.localPosition = v;
    }
}
