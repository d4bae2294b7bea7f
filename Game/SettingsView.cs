/*
 * Settings screen that refills its labels from the current language on every enable. It steps to
 * the next available language on a button press and returns to the previous view.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsView : BaseView
{
	public UILabel returnButtonLabel;
	public UILabel soundsLabel;
	public UILabel musicLabel;
	public UILabel languageLabel;

	protected override void OnEnable()
	{
		base.OnEnable();
		UpdateView();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	public void ToPreviouseView()
	{
		if (MainViewManager.Instance.IsViewChanging)
		{
			return;
		}

		// Both branches go back to the previous view with an alpha tween. Nothing happens while a
		// view switch is running.
		if (MainViewManager.Instance.GetPreviuosView() != null
		    && MainViewManager.Instance.GetPreviuosView() == MainViewManager.Instance.loseView)
		{
			MainViewManager.Instance.SwitchViewWithTweenAlpha(MainViewManager.Instance.loseView);
		}
		else
		{
			MainViewManager.Instance.SwitchViewWithTweenAlpha(
				MainViewManager.Instance.GetPreviuosView());
		}
	}

	public void OnLanguageButtonClicked()
	{
		List<string> _availableLanguages = GameLocalization.availableLanguages;
		int index = _availableLanguages.IndexOf(GameLocalization.CurrentLanguage);
		
		// Steps through the list and wraps: with three languages and the current one at index 2,
		// index 3 wraps to 0. A language missing from the list gives -1, so the first one is
		// chosen; the list must not be empty.
		index++;
		
		if (index >= _availableLanguages.Count)
		{
			index = 0;
		}
		
		GameLocalization.CurrentLanguage = _availableLanguages[index];

		UpdateView();
	}

	public void UpdateView()
	{
		returnButtonLabel.text = GameLocalization.GetRandom(
			Singleton<GameSettings>.Instance.lbl_shopReturnMessage);
		soundsLabel.text = GameLocalization.GetRandom(
			Singleton<GameSettings>.Instance.lbl_sounds);
		musicLabel.text = GameLocalization.GetRandom(
			Singleton<GameSettings>.Instance.lbl_music);
		// languageTranslation must hold every available language, since the dictionary indexer
		// throws on a missing key.
		languageLabel.text = GameLocalization.languageTranslation[
			GameLocalization.CurrentLanguage];
	}
}
