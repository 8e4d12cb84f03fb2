using UnityEngine;

namespace BlendModes
{
	/// <summary>
	/// Gives the Renderer of its object the blend material of the mode set on it.
	/// </summary>
	public class BlendModeEffect : MonoBehaviour
	{
		public RenderMode renderMode = RenderMode.Grab;

		private BlendMode blendMode = BlendMode.Normal;

		public BlendMode BlendMode
		{
			get { return blendMode; }
			set
			{
				blendMode = value;
				GetComponent<Renderer>().material = BlendMaterials.GetMaterial(ObjectType.MeshDefault, renderMode, value);
			}
		}
	}
}
