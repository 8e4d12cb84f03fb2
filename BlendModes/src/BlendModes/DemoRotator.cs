/*
 * Spins the object about Axis at Speed degrees per second, so the speed does not depend on frame
 * rate.
 */
using UnityEngine;

namespace BlendModes
{
	public class DemoRotator : MonoBehaviour
	{
		public Vector3 Axis = new Vector3(1f, 1f, 1f);
		public float Speed;
		
		private void Update()
		{
			transform.Rotate(Axis, Speed * Time.deltaTime);
		}
	}
}
