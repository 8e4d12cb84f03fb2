/*
 * Keeps a single manager that pools big boat objects and spawns them at weighted-random spawners
 * while the game runs. Awake claims the instance and builds the pool, and Start turns spawnsProbs
 * into one weight per spawner. SpawnBigBoats starts a loop that picks a spawner, has it create a
 * boat, then waits a random time. Boats taken through GetBigBoat stay in activeBigBoats until
 * DestroyBigBoat returns them, and Reset stops spawning and returns every tracked boat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alrafen;
using Alrafen.Utils;

public class BoatManager : MonoBehaviour {
    #region Singleton
    private static BoatManager _instance;
    public static BoatManager Instance {
        get {
            return _instance;
        }
    }
    public Spawner[] spawnsBoats;
    public float[] spawnsProbs;
    float[] _spawnsProbsNorm;
    #endregion

    #region BigBoats
    [Header("Big boats")]
    public List<GameObject> activeBigBoats;
    public PoolObjects<GameObject> bigBPoolObj;
    public int maxBigBoats;

    public GameObject[] prefabBigBoats;
    public float[] probsBig;
    public float initMinTimeBig, initMaxTimeBig;
    public float finalMinTimeBig, finalMaxTimeBig;
    public float evolutionTimeBigBoats;
    #endregion

    private void Awake() {
        // Destroy runs at the end of the frame, so a duplicate returns here and leaves _instance
        // and the pool to the first manager.
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        bigBPoolObj = new PoolObjects<GameObject>(maxBigBoats, prefabBigBoats, probsBig, false);
        bigBPoolObj.Init();
        activeBigBoats = new List<GameObject>();
    }

    private void Start() {
        // Weights past the spawner count are ignored and missing ones become 0; for example
        // spawnsProbs {1, 3} with three spawners gives sum 4 and weights 0.25, 0.75, 0.
        _spawnsProbsNorm = new float[spawnsBoats.Length];
        //normalize probs
        float sum = 0;
        for (int i = 0; i < _spawnsProbsNorm.Length; i++) {
            if (spawnsProbs.Length > i) {
                sum += spawnsProbs[i];
            }
        }

        for (int i = 0; i < _spawnsProbsNorm.Length; i++) {
            if (spawnsProbs.Length > i) {
                _spawnsProbsNorm[i] = spawnsProbs[i] / sum;
            }
            else {
                _spawnsProbsNorm[i] = 0;
            }
        }
    }

    public void Reset() {
        StopAllCoroutines();
        // Each DestroyBigBoat call removes the first entry from the list, which is what lets this
        // loop end.
        while (activeBigBoats.Count > 0) {
            DestroyBigBoat(activeBigBoats[0].GetComponent<Boat>());
        }
        activeBigBoats.Clear();
    }




    #region BigBoat Functions
    private void OnDestroy() {
        bigBPoolObj?.DeInit();
    }

    public GameObject GetBigBoat() {
        GameObject boatObj = bigBPoolObj.GetObject(true);
        if (boatObj != null) {
            activeBigBoats.Add(boatObj);
        }
        return boatObj;
    }

    public void DestroyBigBoat(Boat b) {
        b.Reset();
        b.transform.position = Vector3.forward * 1000;
        bigBPoolObj.ReleaseObject(b.gameObject);
        activeBigBoats.Remove(b.gameObject);
    }
    #endregion

    public void SpawnBigBoats() {
        StartCoroutine(SpawnBigBoatsCoroutine());
    }

    IEnumerator SpawnBigBoatsCoroutine() {
        // The flag is checked again after every wait, so spawning stops within one interval of the
        // game ending.
        while (GameManager.Instance.gameStarted) {
            int spawnerIndex = RandomHelper.DiceWithWeights(_spawnsProbsNorm);

            spawnsBoats[spawnerIndex].InstantiateBigBoat();

            // Lerp clamps its fraction to 0..1, so for init 4, final 2 and evolution 60, at 30
            // seconds played the bound is 3, and it stays 2 after 60.
            float minTime = Mathf.Lerp(initMinTimeBig, finalMinTimeBig, GameManager.Instance.TimePlayed() / evolutionTimeBigBoats);
            float maxTime = Mathf.Lerp(initMaxTimeBig, finalMaxTimeBig, GameManager.Instance.TimePlayed() / evolutionTimeBigBoats);

            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
        }
    }
}
