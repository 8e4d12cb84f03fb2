/*
 * Tracks an enemy's health while a light beam is on it. Lit frames drain health, unlit frames
 * regenerate it, and reaching zero runs the death sequence. MonsterController passes light changes
 * in through OnLight, and Update applies damage through the Health setter. Death scores the kill,
 * plays effects and starts a fade that finally hands the enemy back to EnemiesManager. Reset
 * restores a pooled enemy to its spawn state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LifeComponent : MonoBehaviour {
    public EnemyType type;
    public int scorePoints;
    
    public UIBoat ui;
    public Animator uiAnimator;

    public float maxHealth;
    public float healthRecovery;

    private float _health=1;
    [SerializeField] private float _gazeDamagePoint=0.1f;
    private bool _gazingAtMe;
    [SerializeField] private float _gazeTime=1f;
    public bool isLighted;
    [SerializeField] float _timeBetweenDamages =1f;
    [SerializeField] private ParticleSystem _deadParticles;
    [SerializeField] private ParticleSystem _walkParticles;
    private Collider _collider;
    private bool _alive = true;

    private Vector3 _myOriginalLocalScale;
    private float _elapsedTime;
    [HideInInspector]
    public Animator myAnimator;
    public Shader unlitTransparent;
    public GameObject ghostModel;
    
    private Material ghostMaterial;

    /// <summary>
    /// Every write clamps to [0, maxHealth], pushes the ratio to the UI bar and runs Death on zero,
    /// so changes should go through this setter or Damage rather than through _health.
    /// </summary>
    public float Health {
        set {
            _health = Mathf.Clamp(value, 0, maxHealth);
            ui.SetEnemyHealth(_health/maxHealth);
            if (_health <= 0) {
                Death();
            }
            else {
                _alive = true;
            }
        }
        get { return _health; }
    }

    public AudioClipWrapper soundLight;
    public AudioClipWrapper soundDead;
    public AudioClipWrapper soundBurn;

    // Use this for initialization
    void Start() {
        _collider = GetComponent<Collider>();
        
        _deadParticles.Stop();
        
        ghostMaterial = ghostModel.GetComponent<Renderer>().material;
        _myOriginalLocalScale = transform.localScale;
        myAnimator = GetComponent<Animator>();
        
        ui.SetPoints(scorePoints);

        Reset();
    }

    public void Reset() {
        // Stopping coroutines first keeps a running DeathR from destroying the enemy after it has
        // been reused.
        StopAllCoroutines();
        transform.localScale = Vector3.one;
        isLighted = false;
        _walkParticles.loop = true;
        _walkParticles.Play();
        ghostMaterial.shader = Shader.Find("Standard");
        ghostMaterial.SetColor("_Color", Color.white);
        _deadParticles.Stop();
        // Written to the field directly, skipping the setter, so no UI update or death check runs
        // here; ui.Reset below refills the bar instead.
        _health = maxHealth;
        
        _alive = true;
        myAnimator.enabled = false;
        _collider.enabled = true;
        myAnimator.enabled = true;
        myAnimator.SetTrigger("Spawn");
        ui.Reset();
    }

    // Update is called once per frame
    void Update() {
        if (_alive) _collider.enabled = true;

        if (isLighted && _alive) {
            _elapsedTime += Time.deltaTime;

             // Health drops by one unit per second of light, so with maxHealth 3 an enemy lit
             // continuously dies after about 3 seconds.
             Damage(Time.deltaTime);
        }
        else if (_alive && _health < maxHealth) {
            // Negative damage heals at healthRecovery per second; the setter's clamp stops it at
            // maxHealth.
            Damage(-Time.deltaTime * healthRecovery);
        }
    }

    void OnDestroy()
    {
        
    }


    public void Death() {
        EnemiesManager.Instance.enemyCounter--;

        Comp.MainGame.soundManager.PlayFX(soundDead,false,transform);
        Comp.MainGame.soundManager.StopFX(soundBurn,true);
        _collider.enabled = false;
        _deadParticles.Play();
        _walkParticles.loop = false;
        GameManager.Instance.AddPoints(scorePoints);
        GameManager.Instance.EnemyDestroyed(type);
        myAnimator.SetTrigger("Die");
        myAnimator.SetBool("Damage", false);
        _alive = false;
        uiAnimator.SetTrigger("Saved");
        
        // Switching to the unlitTransparent shader lets the alpha fade in DeathR show.
        ghostMaterial.shader = unlitTransparent;
        StartCoroutine(DeathR());
    }
    
    /// <summary>
    /// Waits 0.5 s, then t grows by 1.5 per second, so over about 0.67 s the ghost's alpha lerps
    /// from 1 to 0 while its scale lerps from 1 to 2. After 0.2 s more, the parent
    /// MonsterController is passed to EnemiesManager for removal.
    /// </summary>
    public IEnumerator DeathR() {
        yield return new WaitForSeconds(0.5f);
        float a = 1;
        Color c = Color.white;
        float t = 0;
        Vector3 scale = Vector3.one;
        while (a > 0.001f) {
            t += Time.deltaTime*1.5f;
            a = Mathf.Lerp(1, 0, t);
            c.a = a;
            scale = Vector3.one * Mathf.Lerp(1, 2f, t);
            transform.localScale = scale;
            ghostMaterial.SetColor("_Color", c);
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.2f);
        EnemiesManager.Instance.DestroyEnemy(transform.parent.GetComponent<MonsterController>());
    }

    public enum EnemyType {
        GHOST,
        CROW
    }

    public void Damage(float point) {
        Health -= point;
    }

    void GazeDamage() {
        Death();
    }

    public void OnGazeEnter() {
        _gazingAtMe = true;
    }

    public void OnGazeExit() {
        _gazingAtMe = false;
    }

    public void OnLight(bool _newLightState) {
        isLighted = _newLightState;
        if (_newLightState)
        {
            _elapsedTime = 0;
            _gazingAtMe = true;
            myAnimator.SetBool("Damage", true);
            _walkParticles.loop = false;
            Comp.MainGame.soundManager.PlayFX(soundLight,false,transform);
            Comp.MainGame.soundManager.PlayFX(soundBurn,false,transform);
        }
        else {
            _elapsedTime = 0;

            if (_alive) {
                // Animates the UI bar back to full and then hides it; _health itself is not
                // changed here.
                ui.SetHealth(1);
                _walkParticles.loop = true;
                _walkParticles.Play();
            }
            
            _gazingAtMe = false;
            Comp.MainGame.soundManager.StopFX(soundBurn,true);
            myAnimator.SetBool("Damage", false);
        }
    }

    public  void OnGazeTrigger()
    {
    }



    public bool IsAlive() {
        return _alive;
    }
}
