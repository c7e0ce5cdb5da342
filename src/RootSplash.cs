/*
 * Shows the splash logos while the next scene loads in the background, held back from activating.
 * It loads Tutorial when no "tutorial" file exists and Entry otherwise. After the logos fade in
 * and the load reaches 0.9, the screen fades out and its callback activates the new scene while
 * the logos fade away.
 */
using UnityEngine;
using System.Collections;

public class RootSplash : RootBase {

	private UITexture texture_ci_sway;
	private UITexture texture_ci_fenvenix;

	private AsyncOperation asyncOperation;

	void Awake () {
		texture_ci_sway = transform.FindChild ("texture_ci_sway").GetComponent<UITexture> ();
		texture_ci_fenvenix = transform.FindChild ("texture_ci_fenvenix").GetComponent<UITexture> ();
	}

	// Use this for initialization
	void Start () {
		// The fade object survives scene loads, so the later scenes reuse it instead of adding
		// their own.
		Object.DontDestroyOnLoad (iTween.CameraFadeAdd ());
		
		texture_ci_sway.gameObject.SetActive (false);
		texture_ci_fenvenix.gameObject.SetActive (false);

		StartCoroutine("LoadScene");
		StartCoroutine("playShowCI");

		RootData.instance.DataInit ();
		
		Sway.setUserID(SystemInfo.deviceUniqueIdentifier);
		Sway.setIAM(SystemInfo.deviceUniqueIdentifier);
		Sway.setGameLanguage(UserData.instance.mLanguage);
	}

	private void switchScene () {
		asyncOperation.allowSceneActivation = true;
	}

	private IEnumerator LoadScene () {

		// Check File Exist
		bool hasTutorial = RootData.instance.hasFileStream("tutorial");

		// Check Tutorial || Login
		if (!hasTutorial) {
			asyncOperation = Application.LoadLevelAsync ("Tutorial");
		} else {
			asyncOperation = Application.LoadLevelAsync ("Entry");
		}

		// With activation off, progress stops at 0.9, which is what playShowCI waits for before
		// switchScene sets it back to true.
		asyncOperation.allowSceneActivation = false;
		yield return asyncOperation;
	}

	private IEnumerator playShowCI () {

		float destTime = 1f;
		float time = 0f;

		yield return new WaitForSeconds (0.5f);

		texture_ci_sway.alpha = 0f;
		texture_ci_fenvenix.alpha = 0f;
		
		texture_ci_sway.gameObject.SetActive (true);
		texture_ci_fenvenix.gameObject.SetActive (true);
		
		time = 0f;
		while (time < destTime) {
			time += Time.deltaTime;
			texture_ci_sway.alpha = time / destTime;
			texture_ci_fenvenix.alpha = time / destTime;
			yield return new WaitForEndOfFrame ();
		}
		
		while (asyncOperation.progress < 0.9f) {
			yield return new WaitForEndOfFrame ();
		}

		// switchScene runs as the fade's completion callback, so the scene activates only after
		// the screen is fully faded.
		FadeScreen (false, 1.0f, this.gameObject, "switchScene");

		time = 0f;
		while (time < destTime) {
			time += Time.deltaTime;
			texture_ci_sway.alpha = 1f - time / destTime;
			texture_ci_fenvenix.alpha = 1f - time / destTime;
			yield return new WaitForEndOfFrame ();
		}

		yield break;
	}
}
