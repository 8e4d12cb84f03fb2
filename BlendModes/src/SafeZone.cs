using UnityEngine;

public class SafeZone : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Fires once per entry.
	/// </summary>
	void OnTriggerEnter(Collider c)
	{
		if(c.tag == "Ship")
		{
			// Assumes every Ship-tagged collider also carries a Boat component.
			c.GetComponent<Boat>().BoatEnterSafeZone();
		}
	}
}
