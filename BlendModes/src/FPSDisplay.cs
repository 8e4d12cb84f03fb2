using UnityEngine;
using UnityEngine.UI;
public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	public Text text;
	float fps;

	// Update is called once per frame
	void Update()
	{
		// Exponential moving average with a 0.1 weight smooths the frame time before it is
		// inverted.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

		fps = (1.0f / deltaTime);
		text.text = fps.ToString();
	}
}
