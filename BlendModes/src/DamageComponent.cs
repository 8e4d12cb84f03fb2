/*
 * Lets a monster attack a nearby boat at a fixed interval. Trigger callbacks keep a target: a
 * Ship-tagged collider inside the attack radius, cleared when it exits or becomes inactive. Update
 * counts down _timeBetweenAttacks. When the count runs out and the monster's LifeComponent is
 * alive and not lighted, it plays the attack, and half a second later it damages the target's
 * Boat, labelled Crow or Ghost.
 */
using UnityEngine;
using System.Collections;
using Alrafen;
using UnityEngine.Events;

/// <summary>
///  Produce damage around its radius
/// </summary>
public class DamageComponent : MonoBehaviour
{
    [SerializeField] // => be private but serialized in editor
    private float
        _damagePoint = 0.1f;

    [SerializeField] // => be private but serialized in editor
    private float _timeBetweenAttacks = 1;

    private float _timingCount;

    private GameObject _target;
    private float _attackRadius;

    [SerializeField] private Animator _myAnimator;

    [SerializeField] private LifeComponent _myLifeComponent;

    public bool isCrow;
    public AudioClipWrapper soundAttack;
    // *** START Unity Life Cycle *** //

    void Start()
    {
        _target = null;
        _timingCount = _timeBetweenAttacks;
        // Requires a MonsterController on the same object to read the attack radius from.
        _attackRadius = GetComponent<MonsterController>().attackRadius;
    }

    public void Reset()
    {
        _target = null;
        _timingCount = _timeBetweenAttacks;
    }

    /// <summary>
    ///  Contol the time between attacks and call to produce damage
    /// </summary>
    protected void Update()
    {
        if (_myLifeComponent.Health > 0)
        {
            if (_target != null)
            {
                if (!_target.activeSelf)
                {
                    _target = null;
                }
            }
            _timingCount -= Time.deltaTime;

            // The countdown restarts on every expiry, even with no target or while lighted, so an
            // attack can only fire at the end of the next full interval. Example: an interval of 1
            // and damage of 0.1 take about 10 seconds to sink a boat with maxHealth 1.
            if (_timingCount <= 0)
            {
                _timingCount = _timeBetweenAttacks;
                if (!_myLifeComponent.isLighted && _myLifeComponent.Health > 0)
                {
                    ProduceDamage(_target);
                }
            }
        }
        
    }
    

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Ship"))
        {
            if ((other.transform.position - transform.position).magnitude < _attackRadius)
                _target = other.gameObject;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ship"))
        {
            _target = null;
        }
    }

    // *** END Unity Life Cycle *** //
    private void ProduceDamage(GameObject obj)
    {

	    if (obj != null)
	    {
		    Boat boat = obj.GetComponent<Boat>();
						
		    _myAnimator.SetTrigger("Attack");
		    _myAnimator.SetInteger("RandomAttack", Random.value < .5f ? 0 : 1);
		    Comp.MainGame.soundManager.PlayFX(soundAttack, false, transform);
		    StartCoroutine(DamageCoroutine(boat));
	    }
    }

    IEnumerator DamageCoroutine(Boat boat)
    {
        yield return new WaitForSeconds(0.5f);
        // Unity's bool test is false for null or a destroyed object, as when the target has no
        // Boat; Boat.Damage itself ignores boats that have arrived or sunk.
        if (boat)
        {
            boat.Damage(_damagePoint,isCrow ? "Crow" : "Ghost");
        }
    }

    public void CancelAttack()
    {
        // Restarts the full countdown, so the next attack comes one whole interval from now.
        _timingCount = _timeBetweenAttacks;
    }
}
