/*
 * Links a phrase id to picture ids, copying the given list so later changes by the caller do not
 * reach it.
 */
using System.Collections.Generic;

public class PicPhraseRef
{
	public string phrase_id;
	public List<string> picture_ids = new List<string>();
	public PicPhraseRef(string _phraseID, List<string> _pictureIDs)
	{
		phrase_id = _phraseID;
		picture_ids = new List<string>(_pictureIDs);
	}
}
