/// <summary>
/// Holds one localized phrase: its language, its id and its text.
/// </summary>
public class Phrase
{
	public string language;
	public string id;
	public string phrase;

	public Phrase(string _language, string _id, string _phrase)
	{
		language = _language;
		id = _id;
		phrase = _phrase;
	}
}
