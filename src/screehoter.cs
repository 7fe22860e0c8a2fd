using UnityEngine;

public class screehoter : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            ScreenCapture.CaptureScreenshot("screen" + Random.Range(1, 999).ToString() + ".png", 3);
        }
	}
}
