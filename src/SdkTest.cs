/*
 * Draws five IMGUI test buttons, each 300x100 and 200 pixels apart vertically, that log and call
 * the matching SdkMgr method through SdkMgr.Instance. That instance must already be set by
 * SdkMgr's Awake. Pay and GameCenter pass empty strings.
 */
using UnityEngine;

public class SdkTest : MonoBehaviour {

	void Start () {
		Debug.Log("Unity SdkTest Start ");
	}

	private void OnGUI()
	{
        if (GUI.Button(new Rect(0, 0, 300, 100), "Init"))
        {
            Debug.Log("Unity SdkTest Init ");
            SdkMgr.Instance.Init();
            // Returning after a click skips drawing the remaining buttons for this OnGUI pass.
            return;
        }

        if (GUI.Button(new Rect(0, 200, 300, 100), "Login"))
        {
            Debug.Log("Unity SdkTest Login ");
            SdkMgr.Instance.Login();
            return;
        }

        if (GUI.Button(new Rect(0, 400, 300, 100), "Logout"))
        {
            Debug.Log("Unity SdkTest Logout ");
            SdkMgr.Instance.Logout();
            return;
        }

        if (GUI.Button(new Rect(0, 600, 300, 100), "Pay"))
        {
            Debug.Log("Unity SdkTest Pay ");
            SdkMgr.Instance.Pay("");
            return;
        }

        if (GUI.Button(new Rect(0, 800, 300, 100), "GameCenter"))
        {
            Debug.Log("Unity SdkTest GameCenter ");
            SdkMgr.Instance.GameCenter("");
        }
    }

}
