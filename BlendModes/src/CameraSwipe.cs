/*
 * Rotates the camera by mouse drag, with a glide after release. While the button is held, the turn
 * rate grows with the pointer's distance from where the press began, and after release that rate
 * decays toward zero. Both paths push the pitch out of the band from minRotation to maxRotation
 * onto its nearer edge and zero the roll.
 */
using UnityEngine;

public class CameraSwipe : MonoBehaviour
{

    private Transform _myTransform;

    private Vector3 originalPoint;
    private Vector3 currentPoint;

    private Vector3 originalRotation;
    private Vector3 desiredRotation;

    public float minRotation;
    public float maxRotation;

    private Vector3 vectorRotation;
    
    void Start ()
    {
        _myTransform = GetComponent<Transform>();
    }

    private float prevRotation_X;
	
    private Quaternion currentRotation;
	void Update () 
    {
		prevRotation_X = _myTransform.rotation.eulerAngles.x;
        if (Input.GetMouseButtonDown(0))
        {
            originalPoint = Input.mousePosition;
            originalRotation = _myTransform.rotation.eulerAngles;
        }
        else if (Input.GetMouseButton(0))
        {
           currentPoint = Input.mousePosition;
	        // The offset is taken from the press point, not from the last frame. Dragging 60
	        // pixels up turns the camera at -10 degrees per second about its local x axis, since
	        // Rotate works in self space and the rate is divided by 6.
	        vectorRotation.x = (currentPoint.y - originalPoint.y);
		    vectorRotation.y = (originalPoint.x - currentPoint.x);
			_myTransform.Rotate(-vectorRotation * Time.deltaTime / 6f);
			
			
	        desiredRotation = _myTransform.rotation.eulerAngles;

			

			// eulerAngles.x lies in 0..360, so with min 60 and max 300 a pitch of 100 snaps to 60,
			// being 40 from it against 200 from 300.
			if (desiredRotation.x >= minRotation && desiredRotation.x < maxRotation)
			{
				if (Mathf.Abs(desiredRotation.x - minRotation) < Mathf.Abs(desiredRotation.x - maxRotation))
				{
					desiredRotation.x = minRotation;
				}
		    	else
		    	{
			    	desiredRotation.x = maxRotation;
			    }
		    }

			desiredRotation.z = 0;

			_myTransform.rotation = Quaternion.Euler(desiredRotation);
        }
        else
        {
            
			// Each frame the last drag rate moves a share Time.deltaTime * 10 of the way to zero,
			// so the glide fades out quickly.
			vectorRotation.x = Mathf.Lerp(vectorRotation.x, 0, Time.deltaTime * 10);
			vectorRotation.y = Mathf.Lerp(vectorRotation.y, 0, Time.deltaTime * 10);
			_myTransform.Rotate(-vectorRotation * Time.deltaTime / 6f);
			
			
			desiredRotation = _myTransform.rotation.eulerAngles;
			
			// The glide is kept out of the forbidden pitch band as the drag is.
			if (desiredRotation.x >= minRotation && desiredRotation.x < maxRotation)
			{
				desiredRotation.x = Mathf.Abs(desiredRotation.x - minRotation) < Mathf.Abs(desiredRotation.x - maxRotation) ? minRotation : maxRotation;
			}

						desiredRotation.z = 0;
			
						_myTransform.rotation = Quaternion.Euler(desiredRotation);
        }
    }
}
