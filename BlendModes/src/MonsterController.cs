/*
 * Steers an enemy each frame through a three-state machine. It wanders between random waypoints,
 * pursues the nearest ship while inside an AttackZone trigger, and stops moving while lit. Trigger
 * callbacks keep _target and _onAttackZone current, LightOn records the lit state and forwards it
 * to the LifeComponent, and Update picks the state from those flags before moving. SetWaypoints
 * must run before the first Wander frame, because that branch reads _movementTarget every frame.
 */
using UnityEngine;

public class MonsterController : MonoBehaviour {

    public float wanderTimeMin;
    public float wanderTimeMax;

    [Header("Pursue")]
    public float detectionRadius;

    [Header("Attack")]
    public float attackRadius;

    [HideInInspector] public Transform[] waypoints;

    private MonsterState _currentState;
    private MonsterState _nextState;
    private float _elapsedTime;
    private Vector3 direction;
    private Vector3 oldDirection;

    private bool _isLighted;
    private bool _onAttackZone;
    private Boat _target;

    private Transform _movementTarget;
    private Transform _myTransform;
    private Quaternion _lookAt;

    [Range(0f, 10f)] public float speedRotation = 2f;


    [SerializeField] private LifeComponent _myLifeComponent;
    private DamageComponent _damageComponent;
    [SerializeField] private Animator _myAnimator;

    [Header("Wander")] public float wanderSpeed = 0.5f;
    public float pursuingDistanceSqr = 5f;
    public float pursueSpeed = 3f;
    private float _fleeSpeed = 3f;
    /// <summary>
    /// Length of the first wander leg; later legs draw a random length between wanderTimeMin and
    /// wanderTimeMax.
    /// </summary>
    private float _wanderInterval = 5f;

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRadius);
    }

    // Start is called every time the enemy is created
    void Start() {

        _damageComponent = GetComponent<DamageComponent>();

        _currentState = MonsterState.Wander;
        _myTransform = transform;
        direction = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f)).normalized;
        oldDirection = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f)).normalized;

        // Detection trigger on this object sized by detectionRadius; a second trigger of
        // attackRadius goes on the LifeComponent's object.
        SphereCollider sc = gameObject.AddComponent<SphereCollider>();
        sc.isTrigger = true;
        sc.radius = detectionRadius;

        sc = _myLifeComponent.gameObject.AddComponent<SphereCollider>();
        sc.isTrigger = true;
        sc.radius = attackRadius;
    }

    public void Reset() {
        _myLifeComponent.Reset();
        _isLighted = false;
        _target = null;
        _currentState = MonsterState.Wander;

        _damageComponent.Reset();
    }

    // Update is called once per frame
    void Update() {
        if (_myLifeComponent.IsAlive()) {
            // Light wins over everything else; Flee has no movement code, so a lit monster holds
            // still.
            if (_isLighted) {
                _currentState = MonsterState.Flee;
            }
            else if (!_isLighted && _target != null && _onAttackZone) {
                _currentState = MonsterState.Pursue;

                // A target whose object has been deactivated is dropped so the monster stops
                // chasing it.
                if (!_target.gameObject.activeSelf) {
                    _target = null;
                    _currentState = MonsterState.Wander;
                }
            }
            else {
                _currentState = MonsterState.Wander;
            }

            switch (_currentState) {
                case MonsterState.Wander:
                    _myAnimator.SetBool("Run", true);

                    _elapsedTime += Time.deltaTime;
                    if (_elapsedTime > _wanderInterval) {
                        _elapsedTime = 0f;
                        oldDirection = direction;
                        // The new direction points at the waypoint chosen at the previous
                        // interval, and only then is the next waypoint drawn, so each heading lags
                        // one pick behind _movementTarget.
                        direction = (_movementTarget.position - transform.position).normalized;
                        _movementTarget = waypoints[Random.Range(0, waypoints.Length)];
                        _wanderInterval = Random.Range(wanderTimeMin, wanderTimeMax);
                    }

                    // Movement stops within 0.1 units of the current waypoint.
                    if ((_movementTarget.position - transform.position).magnitude > 0.1f) {
                        // Lerp clamps its factor, so the turn from oldDirection to direction
                        // completes one second into each interval; the monster then keeps that
                        // heading until the next pick.
                        _myTransform.position += Vector3.Lerp(oldDirection, direction, _elapsedTime) * wanderSpeed *
                                                 Time.deltaTime;
                    }

                    break;
                case MonsterState.Pursue:
                    // Dropping the target here returns the monster to Wander on the next frame.
                    if (_target.boatArrived || !_onAttackZone) {
                        _target = null;
                    }
                    else {
                        Vector3 direct = (_target.transform.position - _myTransform.position).normalized;
                        // y is zeroed after normalising, so a height difference shortens direct
                        // and slows the approach.
                        direct = new Vector3(direct.x, 0, direct.z);

                        // Beyond attackRadius it closes in at pursueSpeed; inside it clears Run
                        // and stops, while still turning to face the boat.
                        if ((_target.transform.position - _myTransform.position).magnitude > attackRadius) {
                            _myTransform.position +=  pursueSpeed * direct * Time.deltaTime;
                            _myAnimator.SetBool("Run", true);
                        }
                        else {
                            _myAnimator.SetBool("Run", false);
                        }
                        
                        _lookAt = Quaternion.LookRotation(direct, Vector3.up);
                        transform.rotation =
                            Quaternion.Lerp(transform.rotation, _lookAt, Time.deltaTime * speedRotation);
                    }

                    break;
                case MonsterState.Flee:
                    break;
            }
        }
    }

    public void LightOn(bool _isLightOn) {
        _isLighted = _isLightOn;
        _myLifeComponent.OnLight(_isLighted);

        if (_isLightOn) {
            // Being lit cancels any attack the DamageComponent has started.
            _damageComponent.CancelAttack();
        }
    }

    /// <summary>
    /// Among ships still sailing (boatArrived false) that stay in a trigger while the monster is
    /// alive and in an attack zone, the closest one becomes the target.
    /// </summary>
    void OnTriggerStay(Collider other) {
        if (_myLifeComponent.Health > 0 &&
            other.CompareTag("Ship") &&
            !other.GetComponent<Boat>().boatArrived &&
            _onAttackZone)

        {
            if (_target == null) {
                _target = other.GetComponent<Boat>();
            }
            else if ((other.transform.position - _myTransform.position).magnitude <
                     (_target.transform.position - _myTransform.position).magnitude) {
                _target = other.GetComponent<Boat>();
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("AttackZone")) {
            _onAttackZone = true;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Ship")) {
            // Only the current target leaving clears it; other ships leaving are ignored.
            if (other.GetComponent<Boat>() == _target) {
                _target = null;
            }
        }
        else if (other.CompareTag("AttackZone")) {
            _onAttackZone = false;
        }
    }

    public void SetWaypoints(Transform[] wps) {
        waypoints = wps;
        _movementTarget = waypoints[Random.Range(0, waypoints.Length)];
    }

    private enum MonsterState {
        Wander,
        Pursue,
        Flee
    }
}
