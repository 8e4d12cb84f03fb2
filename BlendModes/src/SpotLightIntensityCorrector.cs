using UnityEngine;

public class SpotLightIntensityCorrector : MonoBehaviour {

    public Light spotlight;
    public Transform cameraRef;

    // Use this for initialization
    void Start() {

 
    }

    // Update is called once per frame
    void Update() {
        // rotation.x is the quaternion component, not an angle. 0 gives intensity 6 and 0.2 gives
        // 4; above 0.6 the value is negative.
        spotlight.intensity = (0.6f - cameraRef.rotation.x)*10f;
    }
}
