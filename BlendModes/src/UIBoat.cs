/*
 * Drives an enemy's world-space canvas, which holds a health bar, a charge fill and a points
 * label. Update hides the canvas whenever both the health object and the charge image are
 * inactive, and shows it again once either becomes active. The Set methods therefore control
 * visibility just by activating objects. SetHealth and SetDeath each stop the other's coroutine
 * before starting their own animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBoat : MonoBehaviour {
    public Text points;
    public Image charge;

    public GameObject healthObject;
    public Image healthBar;
    public float timeHealthActive;

    private Canvas _canvas;

    private bool disabled;

    // Start is called before the first frame update
    void Start() {
        _canvas = GetComponent<Canvas>();
        _canvas.worldCamera = Camera.main;
        _canvas.enabled = false;
    }

    // Update is called once per frame
    void Update() {
        if (!disabled) {
            if (!healthObject.activeSelf && !charge.gameObject.activeSelf) {
                disabled = true;
                _canvas.enabled = false;
            }
        }
        else {
            if (healthObject.activeSelf || charge.gameObject.activeSelf) {
                disabled = false;
                _canvas.enabled = true;
            }
        }
    }

    public void Enable() {
        _canvas.enabled = true;
    }
    
    public void Reset() {
        healthObject.SetActive(false);
        charge.gameObject.SetActive(false);
        charge.fillAmount = 1;
        Color c = points.color;
        // The points text starts fully transparent; its colour alpha is zeroed rather than the
        // object being hidden.
        c.a = 0;
        points.color = c;
        healthBar.fillAmount = 1;
    }

    public void SetPoints(int amount) {
        points.text = "+" + amount;
    }

    public void SetEnemyHealth(float amount) {
        if (amount > 0) {
            healthObject.SetActive(true);
            healthBar.fillAmount = amount;
        }
        else {
            healthObject.SetActive(false);
        }
    }

    public void SetHealth(float amount) {
        StopAllCoroutines();
        StartCoroutine(Health(amount));
    }

    public IEnumerator Health(float amount) {
        healthObject.SetActive(true);
        // Each frame closes 2 × deltaTime of the remaining gap, about 3% at 60 fps, until within
        // 0.005. The bar then snaps to the value, stays for timeHealthActive seconds and hides.
        while (Mathf.Abs(healthBar.fillAmount - amount) > 0.005f) {
            healthBar.fillAmount = Mathf.Lerp(healthBar.fillAmount, amount, 2 * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        healthBar.fillAmount = amount;

        yield return new WaitForSeconds(timeHealthActive);
        healthObject.SetActive(false);
    }

    public void SetDeath() {
        StopAllCoroutines();
        StartCoroutine(Death());
    }

    public IEnumerator Death() {
        float t = 0.25f;
        float currentHealth = healthBar.fillAmount;
        while (t > 0) {
            // t counts down from 0.25 s, so the bar drains linearly from its current fill to 0
            // over a quarter second.
            healthBar.fillAmount = Mathf.Lerp(0, currentHealth, t / 0.25f);
            yield return new WaitForEndOfFrame();
            t -= Time.deltaTime;
        }
        healthBar.fillAmount = 0;
    }

    public void SetCharge(float amount) {
        if (amount > 0) {
            charge.gameObject.SetActive(true);
            // The charge image's parent is toggled too, so the parent object shows and hides with
            // it.
            charge.transform.parent.gameObject.SetActive(true);
        }
        else {
            charge.gameObject.SetActive(false);
            charge.transform.parent.gameObject.SetActive(false);
        }

        charge.fillAmount = amount;
    }
}
