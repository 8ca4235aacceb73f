using UnityEngine;
using UnityEngine.UI;

public class TapButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Fades to transparent and back forever; -1 means endless iterations.
		GoTweenConfig alphaConfig = new GoTweenConfig ()
			.colorProp ("color", new Color (1.0f, 1.0f, 1.0f, 0.0f))
			.setIterations (-1, GoLoopType.PingPong);

		Go.to (GetComponent<Image>(), 3.0f, alphaConfig);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
