/*
 * Restart only writes a debug log line; it changes no game state.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
    public void Restart() {
        Debug.Log("(iii) Clicccck");
    }
}
