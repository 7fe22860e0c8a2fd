using UnityEngine;

public class screehoter : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            ScreenCapture.CaptureScreenshot("screen" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png", 3);
        }
	}
}
