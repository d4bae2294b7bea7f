/*
 * Picks the active language and turns phrase keys into text for it. The language is resolved
 * lazily: first a saved preference, then the device language if it is in availableLanguages, then
 * English. Changing the language saves the choice and broadcasts a change message. Each lookup
 * scans GameSettings' phrase list for a matching id and language. The mood-pool methods treat a
 * key list as a deck: each draw removes its key, and an exhausted list is refilled from
 * GameSettings by reflection on the GameSettingsData field named by the pool id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLocalization
{
	/// <summary>
	/// Set to true by IsLanguagePresent when the device language matches an available one; this
	/// class never sets it back to false.
	/// </summary>
	public static bool deviceLanguageIsIncluded = false;
	private static bool deviceLanguageChecked = false;
	private static string defaultLanguage = "English";
	public static List<string> availableLanguages = new List<string>();
	/// <summary>
	/// Display name for each language key; both Russian keys share one native name.
	/// </summary>
	public static Dictionary<string, string> languageTranslation = new Dictionary<string, string>()
	{
		{"English", "English"},
		{"Russian_test","Русский"},
		{"Russian","Русский"}
	};

	/// <summary>
	/// Maps each language key to the name Application.systemLanguage.ToString() returns, so the
	/// device language can be matched.
	/// </summary>
	public static Dictionary<string, string> systemLanguageTranslation = new Dictionary<string, string>()
	{
		{"English", "English"},
		{"Russian_test","Russian"},
		{"Russian","Russian"}
	};
    
    public static Dictionary<string, string> languageShortcuts = new Dictionary<string, string>()
	{
		{"English", "en"},
		{"Russian_test","ru"},
		{"Russian","ru"}
	};
	
    /// <summary>
    /// Indexing throws if CurrentLanguage is not a key here; the empty-string fallback only covers
    /// a null value.
    /// </summary>
    public static string GetCurrentLanguageShortcut()
    {
        string result = languageShortcuts[CurrentLanguage];
        return result != null ? result : string.Empty;
    }

	private static string currentLanguage = string.Empty;

	public static string CurrentLanguage
	{
		get
		{
			if (string.IsNullOrEmpty(currentLanguage))
			{
				string lang = PlayerPrefs.GetString("CurrentLanguage");
				if (!string.IsNullOrEmpty(lang))
				{
					currentLanguage = lang;
				}else if (IsLanguagePresent() && !string.IsNullOrEmpty(GetLanguage()))
				{
					// A detected language is cached but not saved, so it is detected again next
					// session until the setter runs.
					currentLanguage = GetLanguage();
				}else
				{
					currentLanguage = defaultLanguage;
				}
			}
			return currentLanguage;
		}

		set
		{
			// Assigning the current value does nothing, so there is no save and no broadcast.
			if (currentLanguage != value)
			{
				currentLanguage = value;
				PlayerPrefs.SetString("CurrentLanguage", value);
				PlayerPrefs.Save();
				Messenger.Broadcast("OnCurrentLanguageChanged");
			}
		}
	}

	/// <summary>
	/// Gets the language.
	/// </summary>
	/// <returns>The language.</returns>
	public static string GetLanguage()
	{
		// Example: with availableLanguages [English, Russian] on a device reporting Russian, this
		// returns Russian. An available language missing from systemLanguageTranslation throws
		// here.
		foreach (string l in availableLanguages)
			if (systemLanguageTranslation [l] == Application.systemLanguage.ToString ())
				return l;
		return string.Empty;
	}

	/// <summary>
	/// Get the phrase which key is value of param.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	public static string Get(string key)
	{
		return Phrase(key);
	}

	/// <summary>
	/// Gets the random.
	/// </summary>
	/// <returns>The random.</returns>
	/// <param name="keys">Keys.</param>
	public static string GetRandom(List<string> keys)
	{
		if (keys.Count == 0) 
		{
			return string.Empty;
		}

		return Phrase(keys[UnityEngine.Random.Range(0, keys.Count)]);
	}

	/// <summary>
	/// The drawn key is written into a local and discarded.
	/// </summary>
	public static string GetRandom(List<string> keys, string id)
	{
		string captureID = "default";

		return GetRandom(keys, id, ref captureID);
	}

	public static string GetRandom(List<string> keys, string id, ref string key)
	{
		// Ids that are not mood pools draw without removing anything and leave key unchanged.
		if (Singleton<GameSettings>.Instance.IsMoodPool(id))
			return GetRandomMoodAndPop(keys, id, ref key);
		else
			return Phrase(keys[UnityEngine.Random.Range(0, keys.Count)]);
	}

	public static string GetRandomMoodAndPop(List<string> keys, string id, ref string randomKey)
	{
		// Если обнаружили, что фразы пустые
		if (keys.Count == 0)
		{
			// Обновляем фразы
			Singleton<GameSettings>.Instance.UpdatePhrasePool(id);
			// Перезаписываем ссылку
			keys = typeof(GameSettingsData).GetField(id).GetValue(Singleton<GameSettings>.Instance.settingsData) as List<string>;  
		}

		string randomPhrase = FindPhrase(keys, ref randomKey);

		// If FindPhrase emptied the list without finding any text for the current language, the
		// pool is refilled once more and drawn again.
		if (keys.Count == 0 && string.IsNullOrEmpty(randomPhrase))
		{
			Singleton<GameSettings>.Instance.UpdatePhrasePool(id);
			// The field is re-read because UpdatePhrasePool stores a new list, so further removals
			// consume the live pool in settingsData.
			keys = typeof(GameSettingsData).GetField(id).GetValue(Singleton<GameSettings>.Instance.settingsData) as List<string>;  
			randomPhrase = FindPhrase(keys, ref randomKey);
		}

		return randomPhrase;
	}

	public static string FindPhrase(List<string> keys, ref string key)
	{
		// Keys whose phrase is empty are removed too. Example: for [a, b] where a has no text, a
		// is dropped, b is drawn, and key ends as b.
		key = keys[UnityEngine.Random.Range(0, keys.Count)];
		string phrase = Phrase(key);
		keys.Remove(key);
		while (string.IsNullOrEmpty(phrase) && keys.Count > 0)
		{
			key = keys[UnityEngine.Random.Range(0, keys.Count)];
			phrase = Phrase(key);
			keys.Remove(key);
		}

		return phrase;
	}

	/// <summary>
	/// Возвращает рандомное значение из списка ключей, но при этом удаляет ключ 
	/// из списка
	/// </summary>
	/// <returns>The random phrase and pop.</returns>
	/// <param name="keys">Keys.</param>
	public static string GetRandomObjectiveAndPop(List<string> keys)
	{
		// Removes only the first occurrence of the drawn key, so duplicates stay in the list.
		string key = keys[UnityEngine.Random.Range (0, keys.Count)];
		for (int i = 0; i < keys.Count; i++)
		{
			if (key == keys[i])
			{
				keys.RemoveAt(i);
				break;
			}
		}
		return Phrase (key);
	}

	/// <summary>
	/// Phrase the specified key.
	/// </summary>
	/// <param name="key">Key.</param>
	private static string Phrase(string key)
	{
		// Linear scan; the first phrase with a matching id and language wins.
		foreach (Phrase phrase in Singleton<GameSettings>.Instance.Phrases)
		{
			if (phrase.id == key && phrase.language == CurrentLanguage)
			{
				return phrase.phrase;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// переносит настройки в локальную перемнную deviceLanguageIsIncluded
	/// </summary>
	private static bool IsLanguagePresent()
	{
		// The result is computed once; languages added to availableLanguages later are not checked
		// again.
		if (deviceLanguageChecked)
			return deviceLanguageIsIncluded;
		deviceLanguageChecked = true;
		foreach (string l in availableLanguages)
			if (systemLanguageTranslation[l] == Application.systemLanguage.ToString())
			{
				deviceLanguageIsIncluded =  true;
				return true;
			}

		return false;
	}
}
