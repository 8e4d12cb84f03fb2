/*
 * Holds one public AnimationCurve on a component, describing a fade-out's shape.
 */
namespace Alrafen.Sound
{
	using UnityEngine;

	public class FadeOutConfig : MonoBehaviour {

		public AnimationCurve fadeOutConfig;
	}
}
