/*
 * Keeps a UITexture showing the logo for the current language, loading Logo/<language
 * shortcut>/<textureName> from Resources whenever enabled and whenever a language-change message
 * arrives while enabled.
 */
using UnityEngine;

public class LogoLocalization : MonoBehaviour {
	private UITexture logo;
	public string textureName;
	public void Awake () {
		logo = GetComponent<UITexture> ();
	}
	public void OnEnable(){
		Messenger.AddListener ("OnCurrentLanguageChanged",OnCurrentLanguageChanged);
		UpdatePicture ();
	}
	public void OnDisable(){
		Messenger.RemoveListener ("OnCurrentLanguageChanged",OnCurrentLanguageChanged);
	}
	public void OnCurrentLanguageChanged(){
		UpdatePicture ();
	}
	public void UpdatePicture(){
		// A missing resource makes the cast yield null, clearing the texture.
		logo.mainTexture = Resources.Load ("Logo/" + GameLocalization.GetCurrentLanguageShortcut () + "/" + textureName) as Texture;
		logo.MakePixelPerfect ();
	}
}
