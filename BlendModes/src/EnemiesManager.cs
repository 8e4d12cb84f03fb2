/*
 * Spawns and recycles enemies during play. Awake keeps one instance and fills a crow pool and a
 * ghost pool; Start caches the waypoints and normalizes the spawn-point weights. SpawnEnemies
 * starts a coroutine that alternates low-rate and high-rate waves while the game is started, each
 * step placing one pooled enemy near a weighted spawn point. GetEnemy records enemies in
 * activeEnemies, and DestroyEnemy and Reset return them to their pool.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alrafen;
using Alrafen.Utils;
using Alrafen.Sound;


public class EnemiesManager : MonoBehaviour {

	//***************PUBLICS***************
	public Transform[] spawnsEnemies;
	/// <summary>
	/// Relative weight for each spawn point; Start divides them by their sum, and spawn points past
	/// the end of this array get weight zero.
	/// </summary>
	public float[] spawnsProbs;

	//***************PROTECTEDS***************
	protected float[] _spawnsProbsNorm;

	//***************PUBLICS***************
	public GameObject waypoint;

	//***************PROTECTEDS***************
	protected Transform[] _waypoints;
	public AudioClipWrapper soundSpawn;

	/// <summary>
	/// Seconds between spawns in a low-rate wave are drawn between these two bounds.
	/// </summary>
	[Header ("LowRate")]
	public float minLowRateTime;
	public float maxLowRateTime;

	/// <summary>
	/// Length of a low-rate wave, lerped from initial to final as play time approaches
	/// evolutionTime.
	/// </summary>
	public float initialLowRateDuration;
	public float finalLowRateDuration;

	[Header ("HighRate")]
	public float minHighRateTime;
	public float maxHighRateTime;

	public float initialHighRateDuration;
	public float finalHighRateDuration;

	public AudioClipWrapper loopSound;


	//Enemigos
	[Header ("Enemies")]
	public int enemyCounter;

	public PoolObjects<GameObject> crowPool;
	public PoolObjects<GameObject> ghostPool;
	public List<GameObject> activeEnemies;

	/// <summary>
	/// Set in Awake to the first instance.
	/// </summary>
	protected static EnemiesManager _instance;
	public static EnemiesManager Instance {
		get { return _instance; }
	}

	/// <summary>
	/// Capacity handed to each of the two pools in Awake.
	/// </summary>
	public int maxEnemies;


	public GameObject[] prefabsCrow;
	public float[] probsCrow;

	public GameObject[] prefabsGhost;
	public float[] probsGhost;



	//Equilibrio
	public float initialMonsterBalance;
	/// <summary>
	/// Chance that GetEnemy takes a crow rather than a ghost moves from the initial to the final
	/// balance; with 0.8 and 0.4 it is 0.6 at half of evolutionTime.
	/// </summary>
	public float finalMonsterBalance;

	//evolucion
	[Header ("Evolution")]
	public float evolutionTime;


	//***************EXECUTION CONTROL***************
	protected WaveType wave = WaveType._LowRate;

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.cyan;
		for( int i=0 ; i<waypoint.transform.childCount ; i++ )
		{
			Gizmos.DrawSphere( waypoint.transform.GetChild(i).transform.position, 0.3f );
		}
	}

	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		// A duplicate is destroyed and returns here, leaving the instance and the pools to the
		// first manager.
		if (Instance != null)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		_instance = this;

		//Iniciamos el pool de objetos.
		crowPool = new PoolObjects<GameObject>(maxEnemies, prefabsCrow, probsCrow);
		crowPool.Init();
		ghostPool = new PoolObjects<GameObject>(maxEnemies, prefabsGhost, probsGhost);
		ghostPool.Init();
	}

	// Use this for initialization
	void Start () {
		// Waypoints are the waypoint object's children in hierarchy order, and every spawned enemy
		// is given this same array.
		_waypoints = new Transform[waypoint.transform.childCount];
		for( int i = 0 ; i < _waypoints.Length ; i++ )
			_waypoints[i] = waypoint.transform.GetChild(i);
		
		_spawnsProbsNorm = new float[spawnsEnemies.Length];

		float spawnsSum = 0;
		for( int i = 0; i < _spawnsProbsNorm.Length; i++ )
		{
			if( spawnsProbs.Length > i )
				spawnsSum +=  spawnsProbs[i];				
		}
		for( int i = 0; i < _spawnsProbsNorm.Length; i++ )
		{
			if( spawnsProbs.Length > i )
				_spawnsProbsNorm[i] =  spawnsProbs[i] / spawnsSum;
			else
				_spawnsProbsNorm[i] = 0;
		}

	}
	
	// Update is called once per frame
	void Update () {

	}

	public void Reset()
	{
		enemyCounter = 0;


		// Stopping coroutines first ends the spawn loop; each DestroyEnemy removes the first
		// entry, so the while loop ends once the list is empty.
		StopAllCoroutines();
		while( activeEnemies.Count > 0 )
		{
			DestroyEnemy(activeEnemies[0].GetComponent<MonsterController>());
		}
		activeEnemies.Clear();		
	}

	void OnDestroy()
	{
		crowPool?.DeInit();
		ghostPool?.DeInit();
	}

	public GameObject GetEnemy()
	{
		GameObject go = null;

		// Lerp clamps its fraction, so after evolutionTime the crow chance stays at
		// finalMonsterBalance.
		if( UnityEngine.Random.value <= Mathf.Lerp(initialMonsterBalance, finalMonsterBalance, GameManager.Instance.TimePlayed()/evolutionTime ))
			go = crowPool.GetObject();
		else
			go = ghostPool.GetObject();

		// When the pool gives back null, nothing is tracked and no spawn sound plays.
		if( go != null )
		{
			activeEnemies.Add(go);
			Comp.MainGame.soundManager.PlayFX( soundSpawn, false, go.transform);
		}

		return go;
	}

	public void DestroyEnemy(MonsterController m)
	{
		m.Reset();
		m.transform.position = Vector3.one * 1000; //Movemos hasta la radiola.
		
		// Ghosts are told apart by their life component's type, whichever ghost prefab they came from.
		if( m.GetComponentInChildren<LifeComponent>().type == LifeComponent.EnemyType.GHOST ) 
			ghostPool.ReleaseObject( m.gameObject );
		else 
			crowPool.ReleaseObject( m.gameObject );

		activeEnemies.Remove(m.gameObject);
	}

	//**************************Enemies Control**************************

	public void SpawnEnemies()
	{
		StartCoroutine(SpawnEnemiesCoroutine());
	}
	IEnumerator SpawnEnemiesCoroutine()
	{
		// The integer overload of Random.Range excludes its maximum, so the first spawn waits 3 or
		// 4 seconds.
		yield return new WaitForSeconds(UnityEngine.Random.Range(3, 5));

		float timeToChange = Mathf.Lerp(initialLowRateDuration, finalLowRateDuration, GameManager.Instance.TimePlayed()/evolutionTime );
		// time sums the random delays rather than reading a clock; a wave flips once it passes
		// timeToChange.
		float time = 0f;

		//Iniciamos con una oleada en velocidad baja.
		wave = WaveType._LowRate;

		while( GameManager.Instance.gameStarted )
		{
			//Cambiamos de oleada.
			if( time > timeToChange )
			{
				if( wave == WaveType._LowRate )
				{
					wave = WaveType._HighRate;
					// The next switch is set from the current time; at time 12 with a duration of
					// 5, the wave changes once time passes 17.
					timeToChange = time + Mathf.Lerp(initialHighRateDuration, finalHighRateDuration, GameManager.Instance.TimePlayed()/evolutionTime );
				}
				else
				{
					wave = WaveType._LowRate;
					timeToChange = time + Mathf.Lerp(initialLowRateDuration, finalLowRateDuration, GameManager.Instance.TimePlayed()/evolutionTime );
				}


			}

			// Both wave types spawn one enemy per step and differ only in the range of the delay
			// that follows.
			if( wave == WaveType._LowRate )
			{
				InstantiateEnemy();
				float randomTime = UnityEngine.Random.Range(minLowRateTime, maxLowRateTime);
				time += randomTime;

				yield return new WaitForSeconds(randomTime);

			}
			else
			{
				InstantiateEnemy();
				float randomTime = UnityEngine.Random.Range(minHighRateTime, maxHighRateTime);
				time += randomTime;

				yield return new WaitForSeconds(randomTime);
			}

		}
	}
	void InstantiateEnemy()
	{
		GameObject go;

		// The integer Random.Range below gives offsets from -3 to 2 on each axis around the chosen
		// spawn point.
		int index = RandomHelper.DiceWithWeights(_spawnsProbsNorm);
		Transform t = spawnsEnemies[index];

		go = GetEnemy();
		if( go != null )
		{
			go.transform.position = t.position + (Vector3.forward*(UnityEngine.Random.Range(-3, 3)) ) + (Vector3.right*UnityEngine.Random.Range(-3, 3));
			go.GetComponent<MonsterController>().SetWaypoints(_waypoints);

			// Counts enemies spawned since the last Reset.
			enemyCounter ++;

		}
	}


	public void WaveCleared()
	{

	}
}
