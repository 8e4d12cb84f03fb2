/*
 * Spawns and recycles boats of five types. Awake makes this the single Instance and builds one
 * pool and one active list per type, and Start turns the spawn point weights into fractions.
 * Update ages a timer for each type while the game runs. The coroutine started by SpawnBigBoats
 * rolls once per wait and picks at most one type, whose chance grows with its timer. Boats come
 * back through the Destroy methods, which Boat calls at the end of a route or after sinking. Reset
 * returns every active boat and zeroes the timers.
 */
using System.Collections;
using System.Collections.Generic;
using Alrafen;
using Alrafen.Utils;
using UnityEngine;

public class BoatSpawner : MonoBehaviour
{
    /// <summary>
    /// Set by the first spawner's Awake; Boat reaches the pools through Instance.
    /// </summary>
    private static BoatSpawner _instance;

    public Spawner[] spawnsBoats;

    /// <summary>
    /// Relative weight for each entry of spawnsBoats, matched by index; Start normalizes them into
    /// _spawnsProbsNorm.
    /// </summary>
    public float[] spawnsProbs;

    private float[] _spawnsProbsNorm;
    
    [Header("Pirate boats")]
    public List<GameObject> activePirateBoats;

    public PoolObjects<GameObject> pirateBPoolObj;
    public int maxPirateBoats;
    public GameObject prefabPirateBoats;
    public float[] probsPirate;
    /// <summary>
    /// Holds the seconds since the last pirate spawn, capped at pirateMaxProbTime by Update, and
    /// the coroutine turns it into a chance. Each other CurrentProb field does the same for its own
    /// type.
    /// </summary>
    private float pirateCurrentProb;
    public float pirateMaxProb;
    public float pirateMaxProbTime;

    [Header("Small boats")]
    public List<GameObject> activeSmallBoats;

    public PoolObjects<GameObject> smallBPoolObj;
    public int maxSmallBoats;
    public GameObject prefabSmallBoats;
    public float[] probsSmall;
    private float smallCurrentProb;
    public float smallMaxProb;
    public float smallMaxProbTime;

    [Header("Medium boats")]
    public List<GameObject> activeMediumBoats;
    public PoolObjects<GameObject> mediumBPoolObj;

    public int maxMediumBoats;
    public GameObject prefabMediumBoats;
    public float[] probsMedium;
    private float mediumCurrentProb;
    public float mediumMaxProb;
    public float mediumMaxProbTime;
    
    [Header("Big boats")]
    public List<GameObject> activeBigBoats;
    public PoolObjects<GameObject> bigBPoolObj;

    public int maxBigBoats;
    public GameObject prefabBigBoats;
    public float[] probsBig;
    private float bigCurrentProb;
    public float bigMaxProb;
    public float bigMaxProbTime;

    [Header("Huge boats")]
    public List<GameObject> activeHugeBoats;

    public PoolObjects<GameObject> hugeBPoolObj;
    public int maxHugeBoats;
    public GameObject prefabHugeBoats;
    public float[] probsHuge;
    private float hugeCurrentProb;
    public float hugeMaxProb;
    public float hugeMaxProbTime;

    /// <summary>
    /// Sets the wait between rolls: a random time between a minimum and a maximum, each moving from
    /// its init to its final value over evolutionTimeBigBoats seconds of play.
    /// </summary>
    public float initMinTimeBig;
    public float initMaxTimeBig;
    public float finalMinTimeBig;
    public float finalMaxTimeBig;
    public float evolutionTimeBigBoats;

    public static BoatSpawner Instance
    {
        get => _instance;
    }


    private Coroutine spawnCoroutine;

    private void Awake()
    {
        // A second spawner destroys its GameObject and returns, leaving the instance and the
        // pools to the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        // The pools are built in Awake, so they exist before any Start in the scene runs.
        _instance = this;

        pirateBPoolObj = new PoolObjects<GameObject>(maxPirateBoats, prefabPirateBoats, false);
        pirateBPoolObj.Init();
        activePirateBoats = new List<GameObject>();

        smallBPoolObj = new PoolObjects<GameObject>(maxSmallBoats, prefabSmallBoats, false);
        smallBPoolObj.Init();
        activeSmallBoats = new List<GameObject>();

        mediumBPoolObj = new PoolObjects<GameObject>(maxMediumBoats, prefabMediumBoats, false);
        mediumBPoolObj.Init();
        activeMediumBoats = new List<GameObject>();

        bigBPoolObj = new PoolObjects<GameObject>(maxBigBoats, prefabBigBoats, false);
        bigBPoolObj.Init();
        activeBigBoats = new List<GameObject>();

        hugeBPoolObj = new PoolObjects<GameObject>(maxHugeBoats, prefabHugeBoats, false);
        hugeBPoolObj.Init();
        activeHugeBoats = new List<GameObject>();
    }

    private void Start()
    {
        // Weights missing from spawnsProbs count as zero. Example: spawnsProbs {1, 3} with three
        // spawners gives {0.25, 0.75, 0}.
        _spawnsProbsNorm = new float[spawnsBoats.Length];
        float totalProb = 0;
        for (int i = 0; i < _spawnsProbsNorm.Length; i++)
        {
            if (spawnsProbs.Length > i)
            {
                totalProb += spawnsProbs[i];
            }
        }
        for (int i = 0; i < _spawnsProbsNorm.Length; i++)
        {
            if (spawnsProbs.Length > i)
            {
                _spawnsProbsNorm[i] = spawnsProbs[i] / totalProb;
            }
            else
            {
                _spawnsProbsNorm[i] = 0;
            }
        }

    }

    void Update()
    {
        if (GameManager.Instance.gameStarted)
        {
            // Each timer grows by frame time only while the game runs and stops at its type's max
            // time, where its chance reaches the full max probability.
            pirateCurrentProb = Mathf.Min(pirateCurrentProb + Time.deltaTime, pirateMaxProbTime);
            smallCurrentProb = Mathf.Min(smallCurrentProb + Time.deltaTime, smallMaxProbTime);
            mediumCurrentProb = Mathf.Min(mediumCurrentProb + Time.deltaTime, mediumMaxProbTime);
            bigCurrentProb = Mathf.Min(bigCurrentProb + Time.deltaTime, bigMaxProbTime);
            hugeCurrentProb = Mathf.Min(hugeCurrentProb + Time.deltaTime, hugeMaxProbTime);
        }
    }

    public void Reset()
    {
        // Stops the spawn coroutine and any other coroutine on this component before the boats are
        // returned.
        StopAllCoroutines();
        // Each DestroyPirateBoat call removes the first boat from the list, so the loop ends once
        // the list is empty; the same holds for the other types below.
        while(activePirateBoats.Count > 0)
        {
            DestroyPirateBoat(activePirateBoats[0].GetComponent<Boat>());
        }
        activePirateBoats.Clear();

        while (activeSmallBoats.Count > 0)
        {
            DestroySmallBoat(activeSmallBoats[0].GetComponent<Boat>());
        }
        activeSmallBoats.Clear();

        while (activeMediumBoats.Count > 0)
        {
            DestroyMediumBoat(activeMediumBoats[0].GetComponent<Boat>());
        }
        activeMediumBoats.Clear();

        while (activeBigBoats.Count > 0)
        {
            DestroyBigBoat(activeBigBoats[0].GetComponent<Boat>());
        }
        activeBigBoats.Clear();

        while (activeHugeBoats.Count > 0)
        {
            DestroyHugeBoat(activeHugeBoats[0].GetComponent<Boat>());
        }

        activeHugeBoats.Clear();

        pirateCurrentProb = 0f;
        smallCurrentProb = 0f;
        mediumCurrentProb = 0f;
        bigCurrentProb = 0f;
        hugeCurrentProb = 0f;
    }

    private void OnDestroy()
    {
        // Each pool is released through DeInit; ?. skips any pool field that is null.
        pirateBPoolObj?.DeInit();
        smallBPoolObj?.DeInit();
        mediumBPoolObj?.DeInit();
        bigBPoolObj?.DeInit();
        hugeBPoolObj?.DeInit();
    }

    public GameObject GetSmallBoat()
    {
        // GetObject(true) takes a boat from the pool. Only a non-null result is tracked, and a
        // null is passed to the caller unchanged.
        GameObject go = smallBPoolObj.GetObject(true);
        if (go != null)
        {
            activeSmallBoats.Add(go);
        }
        return go;
    }

    public void DestroySmallBoat(Boat b)
    {
        // Reset restores the boat, which is then parked 1000 units along world forward before the
        // pool takes it back and it leaves the active list. The other Destroy methods follow the
        // same steps.
        b.Reset();
        b.transform.position = Vector3.forward * 1000f;
        smallBPoolObj.ReleaseObject(b.gameObject);
        activeSmallBoats.Remove(b.gameObject);
    }

    public GameObject GetPirateBoat()
    {
        GameObject go = pirateBPoolObj.GetObject(true);
        if (go != null)
        {
            activePirateBoats.Add(go);
        }
        return go;
    }

    public void DestroyPirateBoat(Boat b)
    {
        b.Reset();
        b.transform.position = Vector3.forward * 1000f;
        pirateBPoolObj.ReleaseObject(b.gameObject);
        activePirateBoats.Remove(b.gameObject);
    }

    public GameObject GetMediumBoat()
    {
        GameObject go = mediumBPoolObj.GetObject(true);
        if (go != null)
        {
            activeMediumBoats.Add(go);
        }
        return go;
    }

    public void DestroyMediumBoat(Boat b)
    {
        b.Reset();
        b.transform.position = Vector3.forward * 1000f;
        mediumBPoolObj.ReleaseObject(b.gameObject);
        activeMediumBoats.Remove(b.gameObject);
    }

    public GameObject GetBigBoat()
    {
        GameObject go = bigBPoolObj.GetObject(true);
        if (go != null)
        {
            activeBigBoats.Add(go);
        }
        return go;
    }

    public void DestroyBigBoat(Boat b)
    {
        b.Reset();
        b.transform.position = Vector3.forward * 1000f;
        bigBPoolObj.ReleaseObject(b.gameObject);
        activeBigBoats.Remove(b.gameObject);
    }

    public GameObject GetHugeBoat()
    {
        GameObject go = hugeBPoolObj.GetObject(true);
        if (go != null)
        {
            activeHugeBoats.Add(go);
        }
        return go;
    }

    public void DestroyHugeBoat(Boat b)
    {
        b.Reset();
        b.transform.position = Vector3.forward * 1000f;
        hugeBPoolObj.ReleaseObject(b.gameObject);
        activeHugeBoats.Remove(b.gameObject);
    }
    public void SpawnBigBoats()
    {
        // Stopping the earlier loop keeps at most one spawn coroutine running.
        if (spawnCoroutine != null)
        {
            StopCoroutine(spawnCoroutine);
        }
        spawnCoroutine = StartCoroutine(SpawnBigBoatsCoroutine());
    }

    private IEnumerator SpawnBigBoatsCoroutine()
    {

	    // FIRST BOAT
        spawnsBoats[RandomHelper.DiceWithWeights(_spawnsProbsNorm)].InstantiatePirateBoat();

        // One pirate boat spawns at a weighted random spawn point before the loop, and
        // pirateCurrentProb is not reset for it. The loop rechecks gameStarted only after each
        // wait, so it ends at the first check after the game stops.
        while (GameManager.Instance.gameStarted)
        {
            // Chances stack in the order pirate, small, medium, big, huge, and the first running
            // total the roll falls under wins. Mathf.Lerp clamps its t to 0..1, so each chance
            // rises from 0 to its max over its max time. Example: pirate 0.2 over 20 s with 10 s
            // elapsed gives 0.1, and a fully aged small 0.5 brings the total to 0.6. A roll of
            // 0.05 spawns a pirate, 0.3 a small boat, and 0.7 goes on to medium; a roll above the
            // full total spawns nothing.
            float currentProb = Mathf.Lerp(0f, pirateMaxProb, pirateCurrentProb / pirateMaxProbTime);

            float random = Random.Range(0f, 1f);

            if (random <= currentProb)
            {
                spawnsBoats[RandomHelper.DiceWithWeights(_spawnsProbsNorm)].InstantiatePirateBoat();
                // Only the type that spawned restarts its timer, so the other types keep their
                // grown chances.
                pirateCurrentProb = 0f;
            }
            else
            {
                currentProb += Mathf.Lerp(0f, smallMaxProb, smallCurrentProb / smallMaxProbTime);

                if (random <= currentProb)
                {
                    spawnsBoats[RandomHelper.DiceWithWeights(_spawnsProbsNorm)].InstantiateSmallBoat();
                    smallCurrentProb = 0f;
                }
                else
                {
                    currentProb += Mathf.Lerp(0f, mediumMaxProb, mediumCurrentProb / mediumMaxProbTime);

                    if (random <= currentProb)
                    {
                        spawnsBoats[RandomHelper.DiceWithWeights(_spawnsProbsNorm)].InstantiateMediumBoat();
                        mediumCurrentProb = 0f;
                    }
                    else
                    {
                        currentProb += Mathf.Lerp(0f, bigMaxProb, bigCurrentProb / bigMaxProbTime);

                        if (random <= currentProb)
                        {
                            spawnsBoats[RandomHelper.DiceWithWeights(_spawnsProbsNorm)].InstantiateBigBoat();
                            bigCurrentProb = 0;
                        }
                        else
                        {
                            currentProb += Mathf.Lerp(0f, hugeMaxProb, hugeCurrentProb / hugeMaxProbTime);

                            if (random <= currentProb)
                            {
                                spawnsBoats[RandomHelper.DiceWithWeights(_spawnsProbsNorm)].InstantiateHugeBoat();
                                hugeCurrentProb = 0;
                            }
                        }
                    }
                }
            }

            // Lerp clamps TimePlayed / evolutionTimeBigBoats, so the range stops changing after
            // that time. Example: 10–15 s at the start, 4–6 s at the end, 300 s of evolution and
            // 150 s played give a wait between 7 and 10.5 seconds.
            float minTime = Mathf.Lerp(initMinTimeBig, finalMinTimeBig, GameManager.Instance.TimePlayed() / evolutionTimeBigBoats );
            float maxTime = Mathf.Lerp(initMaxTimeBig, finalMaxTimeBig, GameManager.Instance.TimePlayed() / evolutionTimeBigBoats);
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
        }
    }
}
