using UnityEngine;

public class QuitOnEscape : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// In the editor Application.Quit has no effect.
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
}
