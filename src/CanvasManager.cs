using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasManager : MonoBehaviour {


    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Only logs; it changes no state.
    /// </summary>
    public void Drop(GameObject obj) {
        Debug.Log("drop");
    }
}
