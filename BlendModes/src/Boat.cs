/*
 * Moves a pooled boat along a list of waypoints, tracks its health and sinking, and reacts when it
 * reaches the safe zone. BoatSpawner gives it a route through SetWaypoints and takes it back
 * through its Destroy methods, which call Reset. Update steers and moves the boat each frame while
 * the game runs. Damage, DamageCrash and reef collisions lower Health. The Health setter calls
 * Death once, when health drops to zero or below, and Death's coroutine reports the loss and
 * returns the boat to its pool one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boat : MonoBehaviour
{
    public enum BoatType
    {
        NONE,
        PIRATE,
        SMALL,
        MEDIUM,
        BIG,
        HUGE,
    }

    public BoatType boatType = BoatType.NONE;
    public float maxHealth;
    public float regularSpeed;
    public int scorePoints;
    public bool isBigBoat;
    public GameObject boatModel;
    public GameObject lanternModel;
    [HideInInspector]
    public bool boatArrived;
    /// <summary>
    /// Copy of the route set by SetWaypoints; _countWaypoint indexes the waypoint the boat is
    /// heading for.
    /// </summary>
    [HideInInspector]
    public Transform[] _transformWaypoints;
    private int _countWaypoint;
    public UIBoat ui;
    [SerializeField]
    private float _health;
    /// <summary>
    /// The setter calls Death only when health goes from above zero to zero or below, so repeated
    /// hits on a sunk boat never call Death twice; Start and Reset write _health directly and skip
    /// this check.
    /// </summary>
    public float Health
    {
        get => _health;
        set
        {
            if (_health > 0)
            {
                _health = value;
                if (_health <= 0)
                {
                    Death();
                }
            }
            else
            {
                _health = value;
            }

        }
    }

    private Vector3 _movementDirection;

    [HideInInspector]
    public Quaternion lookAt;
    public float speedRotation;

    /// <summary>
    /// Renderer.material gives this renderer its own material instance, so the emission changes
    /// made on a hit tint this boat only.
    /// </summary>
    private Material mat;

    private void Start()
    {
        _health = maxHealth;
        // Takes the material from the first child's renderer, so the model with the renderer has
        // to be child 0.
        mat = transform.GetChild(0).GetComponent<Renderer>().material;
        // Needs _transformWaypoints filled before Start runs; aims at the waypoint indexed by
        // _countWaypoint.
        lookAt = Quaternion.LookRotation(_transformWaypoints[_countWaypoint].position - transform.position, Vector3.up);
        ui.SetPoints(scorePoints);
        _ray = new Ray();
        
    }


    /// <summary>
    /// BoatSpawner calls this before a boat goes back to its pool. It restores full health, the
    /// first waypoint, a black emission and the collider that Death switched off, so the next spawn
    /// starts fresh.
    /// </summary>
    public void Reset()
    {
        _health = maxHealth;
        _countWaypoint = 0;
        mat.SetColor("_EmissionColor", Color.black);
        GetComponent<Collider>().enabled = true;
        ui.Reset();
        boatArrived = false;
        lookAt = Quaternion.LookRotation(_transformWaypoints[_countWaypoint].position - transform.position, Vector3.up);
    }
    Ray _ray;
    RaycastHit _hit;
    
    private void Update()
    {
        if (gameObject.activeSelf && Health > 0 && GameManager.Instance.gameStarted)
        {
            // Each frame closes a share Time.deltaTime * speedRotation of the gap to lookAt, so
            // turning eases out instead of running at a fixed rate.
            transform.rotation = Quaternion.Lerp(transform.rotation, lookAt, Time.deltaTime * speedRotation);
            _ray.origin = transform.position;
            _ray.direction = transform.forward;
            Debug.DrawLine(_ray.origin, _ray.origin + transform.forward * 3,Color.green);
            // Casts 3 units ahead against the Floor layer only. A hit on an object tagged Ship
            // halts movement for this frame, so the boat waits behind another one while it still
            // turns.
            if (Physics.Raycast(_ray,out _hit, 3f,1 << LayerMask.NameToLayer("Floor")))
            {
                if (_hit.transform.CompareTag("Ship"))
                    return;
            }
            
            _movementDirection = _transformWaypoints[_countWaypoint].position - transform.position;
            _movementDirection.Normalize();
            // Moves in a straight line toward the current waypoint at regularSpeed units per
            // second.
            transform.position += _movementDirection * Time.deltaTime * regularSpeed;

            // A waypoint counts as reached within 1.5 units. The boat then either turns toward the
            // next one or, on the last one, may be handed back to its pool.
            if (Vector3.Distance(transform.position, _transformWaypoints[_countWaypoint].position) < 1.5f)
            {
                if (_countWaypoint == _transformWaypoints.Length - 1)
                {
                    // Only a big boat is pooled at the end of its route; any other boat keeps
                    // steering toward its last waypoint, and a boatType of NONE matches no case.
                    if (isBigBoat)
                    {
                        switch (boatType)
                        {
                            case BoatType.PIRATE:
                                BoatSpawner.Instance.DestroyPirateBoat(this);
                                break;
                            case BoatType.SMALL:
                                BoatSpawner.Instance.DestroySmallBoat(this);
                                break;
                            case BoatType.MEDIUM:
                                BoatSpawner.Instance.DestroyMediumBoat(this);
                                break;
                            case BoatType.BIG:
                                BoatSpawner.Instance.DestroyBigBoat(this);
                                break;
                            case BoatType.HUGE:
                                BoatSpawner.Instance.DestroyHugeBoat(this);
                                break;
                        }
                    }
                }
                else
                {
                    _countWaypoint++;
                    lookAt = Quaternion.LookRotation(_transformWaypoints[_countWaypoint].position - transform.position, Vector3.up);
                }
            }
        }
    }

    public void Death()
    {
        // Disabling the collider stops further trigger and collision events, so a sinking boat
        // cannot reach the safe zone or hit another reef.
        GetComponent<Collider>().enabled = false;
        GetComponent<Animator>().SetTrigger("Destroy");
        Comp.MainGame.soundManager.PlayFX(destroyedSound, false);
        ui.SetDeath();
        // The coroutine waits one second, so the loss is reported and the boat pooled one second
        // after the Destroy trigger.
        StartCoroutine(DeathR());
    }

    [Header("Sounds")]
    public AudioClipWrapper savedSound;
    public AudioClipWrapper destroyedSound;
    public AudioClipWrapper lanternSound;
    IEnumerator DeathR()
    {
        yield return new WaitForSeconds(1f);
        // _lastDamage holds the source of the last Damage call, either a reef's name or a monster
        // label; DamageCrash leaves it as it was.
        GameManager.Instance.LoseBoat(_lastDamage);

        // A sunk boat goes back to its own type's pool, as at the end of its route.
        if (isBigBoat)
        {
            switch (boatType)
            {
                case BoatType.PIRATE:
                    BoatSpawner.Instance.DestroyPirateBoat(this);
                    break;
                case BoatType.SMALL:
                    BoatSpawner.Instance.DestroySmallBoat(this);
                    break;
                case BoatType.MEDIUM:
                    BoatSpawner.Instance.DestroyMediumBoat(this);
                    break;
                case BoatType.BIG:
                    BoatSpawner.Instance.DestroyBigBoat(this);
                    break;
                case BoatType.HUGE:
                    BoatSpawner.Instance.DestroyHugeBoat(this);
                    break;
            }
        }
    }

    public void SetWaypoints(Transform[] tWaypoints)
    {
        _countWaypoint = 0;
        // Copies into a new array, so the boat keeps its route even if the caller later changes
        // its own array.
        _transformWaypoints = new Transform[tWaypoints.Length];
        for (int i = 0; i < tWaypoints.Length; i++)
        {
            _transformWaypoints[i] = tWaypoints[i];
        }

        // Aims at index 1, so the route needs at least two waypoints. The boat first faces the
        // main camera, and Update then eases it round toward lookAt.
        lookAt = Quaternion.LookRotation(_transformWaypoints[1].position - transform.position, Vector3.up);
        transform.LookAt(Camera.main.transform, Vector3.up);
    }

    public void BoatEnterSafeZone()
    {
        GameManager.Instance.AddPoints(scorePoints);
        GameManager.Instance.BoatSaved();
    }


    public void OnLight(bool isLighted)
    {
    }

    public void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("SafeZone"))
        {
            // From here on Damage ignores this boat, and a hit flash started later changes
            // nothing.
            boatArrived = true;
            ui.SetPoints(scorePoints);
            ui.Enable();
            GetComponent<Animator>().SetTrigger("Saved");
            Comp.MainGame.soundManager.PlayFX(savedSound, false);
            Comp.MainGame.soundManager.PlayFX(lanternSound, false, transform);
            GetComponent<Animator>().SetBool("Lantern", true);
            // Lantern and ChargedBoat must exist as named layers, because LayerMask.NameToLayer
            // returns -1 for an unknown name.
            lanternModel.layer = LayerMask.NameToLayer("Lantern");
            boatModel.layer = LayerMask.NameToLayer("ChargedBoat");
        }
    }

    public void OnCollisionEnter(Collision c)
    {
        if (c.transform.CompareTag("Reef"))
        {
            // 1000 points sinks any boat with less health than that: with maxHealth 100, Health
            // goes to -900 and the setter calls Death. The reef's name becomes the reported damage
            // source.
            Damage(1000, c.transform.name);
        }
    }

    public void OnReefEnter()
    {
       
    }

    public void OnGazeEnter()
    {
        // OnGazeTrigger runs only if the gaze lasts 5 seconds, since OnGazeExit cancels the
        // pending call by the same name.
        Invoke("OnGazeTrigger", 5f);
    }

    public void OnGazeExit()
    {
        CancelInvoke("OnGazeTrigger");
    }

    public void OnGazeTrigger()
    {
    }

    private string _lastDamage;
    /// <summary>
    /// Ignored once the boat has arrived or sunk. Example: with maxHealth 10, a hit of 0.1 leaves
    /// 9.9 and shows 0.99 on the UI bar. A hit that takes Health to zero or below reaches Death
    /// through the setter and skips the flash and the bar update.
    /// </summary>
    public void Damage(float damagePoint, string damageSource)
    {
        if (!boatArrived && Health > 0)
        {
            _lastDamage = damageSource;
            Health -= damagePoint;
            if (Health > 0)
            {
                // A flash that is already running is not restarted, so rapid hits give a single
                // flash.
                if (_damageCoroutine == null)
                {
                    _damageCoroutine = StartCoroutine(ChangeMaterial());
                }

                ui.SetHealth(Health / maxHealth);
            }
        }
    }
    
    /// <summary>
    /// Sinks the boat at once while its health is above zero, even after it has arrived; setting
    /// Health = 0 reaches Death through the setter.
    /// </summary>
    public void DamageCrash()
    {
        if (Health > 0)
        {
            Health = 0;
            if (_damageCoroutine == null)
            {
                _damageCoroutine = StartCoroutine(ChangeMaterial());
            }
            ui.SetHealth(0);
        }
    }

    private Coroutine _damageCoroutine;

    /// <summary>
    /// Flashes the emission red twice over about 0.8 seconds and restores the colour read at the
    /// first step. It then clears _damageCoroutine so that a later hit can flash again.
    /// </summary>
    private IEnumerator ChangeMaterial()
    {
        if (!boatArrived)
        {
            yield return new WaitForSeconds(0.1f);
            Color color = mat.GetColor("_EmissionColor");
            mat.SetColor("_EmissionColor", Color.red);
            yield return new WaitForSeconds(0.1f);
            mat.SetColor("_EmissionColor", color);
            yield return new WaitForSeconds(0.1f);
            mat.SetColor("_EmissionColor", Color.red);
            yield return new WaitForSeconds(0.5f);
            mat.SetColor("_EmissionColor", color);
            _damageCoroutine = null;
        }
    }
}
