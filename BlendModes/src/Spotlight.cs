/*
 * Resizes the attached Light's spot angle each frame from the aim point that BeaconController
 * reports; the controller is found through the object tagged MainCamera.
 */
using UnityEngine;

public class Spotlight : MonoBehaviour {
    private float spotlight_to_hitpoint_xz;
    private float spotlight_height;
    private Vector3 hitpoint;
    private float hipotenusa;
    public float happyConstant;
    public float elipse_length;

    private GameObject mainCamera;
    private BeaconController beaconController;
    private Light _light;

    // Use this for initialization
    void Start() {
        spotlight_height = transform.position.y;
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        beaconController = mainCamera.GetComponent<BeaconController>();

        hitpoint = beaconController.GetHitPoint();

        _light = GetComponent<Light>();
    }

    // Update is called once per frame
    void Update() {
        hitpoint = beaconController.GetHitPoint();
        Debug.DrawLine(transform.position, hitpoint);
        // The horizontal distance uses the spotlight position with y set to 0, while hitpoint
        // keeps its own y.
        spotlight_to_hitpoint_xz = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), hitpoint);
        hipotenusa = Vector3.Distance(gameObject.transform.position, hitpoint);

        // The bracket is the difference, in degrees, between the arcsines of horizontal distance
        // over slant distance, taken with and without elipse_length/2 subtracted. It is doubled
        // and scaled by sqrt(|happyConstant × rotation.x|), where rotation.x is a quaternion
        // component. Ratios outside [-1, 1] make Mathf.Asin return NaN.
        _light.spotAngle =
            Mathf.Sqrt(Mathf.Abs(happyConstant * transform.rotation.x)) *
            2f *
            (
                Mathf.Asin(spotlight_to_hitpoint_xz / hipotenusa) * Mathf.Rad2Deg -
                Mathf.Asin((spotlight_to_hitpoint_xz - (elipse_length / 2f)) / hipotenusa) * Mathf.Rad2Deg
            );
    }
}
