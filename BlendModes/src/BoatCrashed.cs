/*
 * Sends a wrecked boat drifting toward the nearest reef. Start picks the closest Reef-tagged
 * object once and caches the child particle system named Sinking Ship. Update then moves the boat
 * straight toward that reef at boatSpeed units per second until it is within 1 unit.
 */
using UnityEngine;

public class BoatCrashed : MonoBehaviour
{
    public float boatSpeed;

    private GameObject[] reefs;
    private int reefAssigned;

    private ParticleSystem _myParticleSystem;

	private void Start () 
	{
		float distance = 10000000f;
		reefs = GameObject.FindGameObjectsWithTag("Reef");
		for (int i = 0; i < reefs.Length; i++)
		{
			if ((Vector3.Distance(transform.position,reefs[i].transform.position) < distance))
			{
				distance = Vector3.Distance(transform.position,reefs[i].transform.position);
				reefAssigned = i;
			}
		}

		
		_myParticleSystem = transform.Find("Sinking Ship").GetComponent<ParticleSystem>();
		
	}

    private Vector3 movementDir;
    
	void Update () 
	{
		if (Vector3.Distance(transform.position, reefs[reefAssigned].transform.position) > 1f)
		{
		    movementDir = (reefs[reefAssigned].transform.position - transform.position);
		    movementDir.Normalize();
		    transform.position += movementDir * Time.deltaTime * boatSpeed;
		}
		
	}
}
