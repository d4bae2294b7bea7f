/*
 * Refreshes the card content when asked, then captures it one frame later. TakeScreenShot fills
 * colour, phrase, picture, bottom text, link and badges through UpdateLabelAndSprite when update
 * is true, then starts BestScore. BestScore renders the camera offscreen, writes a PNG to
 * persistent storage and passes both to complete. ShareStarted reads true during the capture, and
 * the static onScreenShotAction fires afterwards only for refreshed cards.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShareContent : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel fraseLabel;
	public UILabel bottomLabel;
	public UILabel linkLabel;
	public UITexture mainSprite;
	public GameObject googleButton;
	public GameObject appleButton;
	public Callback<string, string, string, Texture2D> complete;

	private bool shareStarted;
	public bool ShareStarted
	{
		get{ return shareStarted; }
	}

	public Camera camera;

	public int resWidth = 940; 
	public int resHeight = 492;

	public List<Color> colors;
	public List<Texture> textures = new List<Texture>();

	/// <summary>
	/// Starts as a no-op so BestScore can call it without a null check; SharePopup adds its handler
	/// here and later resets it.
	/// </summary>
	public static Action onScreenShotAction = delegate() {
		return;
	};

	public void TakeScreenShot(string title, string message, string frase, bool update=true)
	{
		if(update)
		{
			UpdateLabelAndSprite(frase);
		}
		// The update flag is passed on as the broadcast flag, so a capture without refreshed
		// content does not fire onScreenShotAction.
		StartCoroutine (BestScore (title, message, update));
	}

	private void UpdateLabelAndSprite(string phrase)
	{
		camera.backgroundColor = GetRandomCollor ();
		if (phrase != null && fraseLabel != null) {
			fraseLabel.text = phrase;
		}

		if(mainSprite != null)
		{
			DebugHelper.Log ("Game phrase: " + LoseView.KeyPhraseComplete);
			// The lose view's phrase key, not its displayed text, picks the picture: the "default"
			// key skips the lookup and takes a random texture; integer Random.Range excludes its
			// upper bound, so indexes stay within 0..Count-1.
			if (LoseView.KeyPhraseComplete.Contains ("default")) {
				mainSprite.mainTexture = textures[UnityEngine.Random.Range (0, textures.Count)];
			} else {
				// The first settings entry whose phrase_id contains the phrase key is used; its
				// picture ids match texture names by substring, and Find gives null when no name
				// matches.
				PicPhraseRef phraseRef = Singleton<GameSettings>.Instance.PicPhraseRefs.Find ((p) => {
					return p.phrase_id.Contains(LoseView.KeyPhraseComplete);
				});

				if (phraseRef != null) {
					if (phraseRef.picture_ids.Count > 1) {
						string nameFoto = phraseRef.picture_ids [UnityEngine.Random.Range (0, phraseRef.picture_ids.Count)];
						mainSprite.mainTexture = textures.Find ((p) => {
							return p.name.Contains (nameFoto);
						});
					} else if (phraseRef.picture_ids.Count == 1) {
						mainSprite.mainTexture = textures.Find ((p) => {
							return p.name.Contains (phraseRef.picture_ids[0]);
						});
					} else {
						mainSprite.mainTexture = textures[UnityEngine.Random.Range (0, textures.Count)];
					}

				} else {
					mainSprite.mainTexture = textures[UnityEngine.Random.Range (0, textures.Count)];
				}
			}
		}

		if(bottomLabel != null)
		{
			bottomLabel.text = GameLocalization.GetRandom (Singleton<GameSettings>.Instance.lbl_bottomShareText);
		}

		if (linkLabel != null) {
			linkLabel.text = Singleton<GameSettings>.Instance.LinkShareText;
		}

		// With both badges, Apple sits at x 200 and Google at 370; otherwise only Google shows,
		// still at 370.
		if (Singleton<GameSettings>.Instance.doubleShareLogoEnable) {
			
			appleButton.transform.localPosition = new Vector3 (200f, appleButton.transform.localPosition.y);
			googleButton.transform.localPosition = new Vector3 (370f, googleButton.transform.localPosition.y);
			googleButton.SetActive (true);
			appleButton.SetActive (true);
		} else {
			googleButton.SetActive (true);
			appleButton.SetActive (false);
			googleButton.transform.localPosition = new Vector3 (370f, googleButton.transform.localPosition.y);
		}
	}

	IEnumerator BestScore(string title, string message, bool onScreenShotActionBroadcast)
	{
		shareStarted = true;
		// Waiting for the end of the frame lets the label and texture changes made just before
		// take effect before the camera renders.
		yield return new WaitForEndOfFrame();


		string filename = "dontscrewupgame.png";

		string path = System.IO.Path.Combine(Application.persistentDataPath, filename);
		var rt = new RenderTexture(resWidth, resHeight, 24);
		// Rendering into rt and making it active lets ReadPixels copy the offscreen image; both
		// targets are cleared afterwards so normal rendering resumes.
		camera.targetTexture = rt;
		Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		camera.Render();
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		screenShot.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		UnityEngine.Object.Destroy(rt);
		byte[] bytes = screenShot.EncodeToPNG();
		System.IO.File.WriteAllBytes(path, bytes);

		if (complete != null) {
			complete (ref title, message, ref path, screenShot);
		}

		shareStarted = false;

		if(onScreenShotActionBroadcast)
		{
			onScreenShotAction ();
		}
	}

	private Color GetRandomCollor()
	{
		if (Singleton<GameSettings>.Instance.ShareColors.Count > 0) {
			return HexToColor (Singleton<GameSettings>.Instance.ShareColors [UnityEngine.Random.Range (0, Singleton<GameSettings>.Instance.ShareColors.Count)]);
		} else if (colors.Count > 0) {
			return colors [UnityEngine.Random.Range (0, colors.Count)];
		}

		return Color.white;
	}

	private Color HexToColor(string hex)
	{
		// Reads the first six characters as RR GG BB with full alpha, so "FF8000" gives
		// (255,128,0,255); a leading "#" is not skipped.
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r,g,b, 255);
	}
}
