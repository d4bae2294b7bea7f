/*
 * Keeps the ads-removed flag in PlayerPrefs under UPDATA, and a saved game under STORED_GAME, as
 * JSON that is XOR-scrambled and Base64-encoded. Start loads the flag into GameManager. Setting
 * protectedDataChanged makes the next Update write the flag back once.
 */
using System.Text;
using UnityEngine;
using System.Collections;

public class UserPrefs : MonoBehaviour
{
	public static bool protectedDataChanged = false;

	void Start ()
    {
        LoadProtectedData();
	}
	
	void Update ()
    {
	    // The flag is cleared first, so several changes within one frame cause a single write.
	    if (protectedDataChanged)
        {
            protectedDataChanged = false;
            StoreProtectedData();
        }
	}

    private void LoadProtectedData()
    {

        // A missing key falls back to an encoded empty object, so a first launch decodes to an
        // empty table.
        string updata = PlayerPrefs.GetString("UPDATA", PackString(@"{}"));
        updata = UnpackString(updata);
		Hashtable ht = (Hashtable)MiniJSON.jsonDecode(updata);
        if(ht == null || !(ht is Hashtable))
        {
            Debug.LogError("Not valid UPDATA data");
            return;
        }
        Hashtable dict = ht;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.AdsRemoved = dict.GetBoolean("AdsRemoved");
    }

    private void StoreProtectedData()
    {

		Hashtable ht = new Hashtable();

        GameManager gm = Singleton<GameManager>.Instance;
        ht["AdsRemoved"] = gm.AdsRemoved;

		string updata = MiniJSON.jsonEncode(ht);
        updata = PackString(updata);

        PlayerPrefs.SetString("UPDATA", updata);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The order is XOR, then UTF-8, then Base64; UnpackString undoes the steps in reverse.
    /// </summary>
    private static string PackString(string str)
    {
        str = FormatString(str);
        return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
    }

    private static string UnpackString(string str)
    {
        byte[] bytes;
        try
        {
            bytes = System.Convert.FromBase64String(str);
        }
        catch (System.Exception)
        {
            // Data that is not valid Base64, or is empty, yields an empty string instead of
            // throwing.
            return string.Empty;
        }
        if (bytes == null || bytes.Length == 0)
        {
            return string.Empty;
        }
        str = Encoding.UTF8.GetString(bytes);
        return FormatString(str);
    }

    /// <summary>
    /// XORs each character with the string's length. The length does not change, so calling it
    /// twice restores the input. For "{}", length 2, '{' (0x7B) becomes 0x79 and '}' (0x7D) becomes
    /// 0x7F.
    /// </summary>
    public static string FormatString(string str)
    {
        int length = str.Length;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < length; ++i)
        {
            sb.Append((char)(str[i] ^ length));
        }
        return sb.ToString();
    }

    public static bool HasStoredGame()
    {
        return PlayerPrefs.HasKey("STORED_GAME");
    }

    public static void ClearStoredGame()
    {
        PlayerPrefs.DeleteKey("STORED_GAME");
        PlayerPrefs.Save();
    }

    public static StoredGameData GetStoredGame()
    {
        string data = PlayerPrefs.GetString("STORED_GAME", PackString(@"{}"));
        data = UnpackString(data);
		Hashtable ht = (Hashtable)MiniJSON.jsonDecode(data);
        StoredGameData _storedData = new StoredGameData();

        _storedData.FromJson(ht);

        return _storedData;
    }

    public static void StoreGame(StoredGameData data)
    {

        string _data = MiniJSON.jsonEncode(data);
        _data = PackString(_data);

        PlayerPrefs.SetString("STORED_GAME", _data);
        PlayerPrefs.Save();
    }
}
