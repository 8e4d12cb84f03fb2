/*
 * Tilts the object toward the mouse pointer, relative to its starting local rotation and by up to
 * TileRange degrees on each axis, easing toward the target.
 */
using UnityEngine;

namespace BlendModes
{
	public class DemoTiltWindow: MonoBehaviour
	{
		public Vector2 TileRange = new Vector2(5f, 3f);

		private Quaternion startRotation;
		private Vector2 targetRotation = Vector2.zero;
		
		private void Start()
		{
			startRotation = transform.localRotation;
		}

		private void Update()
		{
			var position = Input.mousePosition;

			float halfWidth = Screen.width * 0.5f;
			float halfHeight = Screen.height * 0.5f;
			
			// Maps the pointer to -1 to 1 from the screen centre. Example: at x = Screen.width the
			// result is 1, and at the centre it is 0.
			float x = Mathf.Clamp((position.x - halfWidth) / halfWidth, -1f, 1f);
			float y = Mathf.Clamp((position.y - halfHeight) / halfHeight, -1f, 1f);

			// A factor of deltaTime * 5 closes part of the gap each frame, so the tilt eases
			// toward the pointer.
			targetRotation = Vector2.Lerp(targetRotation, new Vector2(x, y), Time.deltaTime * 5f);

			transform.localRotation = startRotation *
			                          Quaternion.Euler(-targetRotation.y * TileRange.y, targetRotation.x * TileRange.x, 0f);
		}
	}
}
