using UnityEngine;

public class Test : MonoBehaviour {
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public void OnGazeEnter() {
        Debug.Log("(iii) OnGazeEnterrrrrrr ");
        // Holding gaze for 5 s raises the object one unit; exit cancels the pending call. Invoke
        // uses the method name, so a rename breaks it silently.
        Invoke("OnGazeTrigger", 5);
    }

    public void OnGazeExit() {
        Debug.Log("(iii) OnGazeExitttt ");
        CancelInvoke("OnGazeTrigger");
    }

    public void OnGazeTrigger() {
        transform.position += new Vector3(0, 1, 0);
    }
}
