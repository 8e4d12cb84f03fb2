using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A VR menu item pressed by looking at it: while the light stays on it the reticle fills, and
/// when it is full the Button on this object is clicked and the fill starts over.
/// </summary>
public class GazeButton : MonoBehaviour {
    public float gazeTime = 2f;

    private bool _gazed;
    private float _elapsedTime;

    public void OnGazeEnter() {
        _gazed = true;
        _elapsedTime = 0;
    }

    public void OnGazeExit() {
        _gazed = false;
        _elapsedTime = 0;
        GameManager.Instance.SetUIReticle(0);
    }

    void Update() {
        if (!_gazed) {
            return;
        }

        _elapsedTime += Time.deltaTime;
        GameManager.Instance.SetUIReticle(Mathf.Min(_elapsedTime / gazeTime, 1f));
        if (_elapsedTime >= gazeTime) {
            _elapsedTime = 0;
            GetComponent<Button>().onClick.Invoke();
        }
    }
}
