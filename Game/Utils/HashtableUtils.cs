/*
 * Puts GetInt in the Utils namespace, forwarding it to the GetInt32 extension.
 */
using System.Collections;

namespace Utils
{
	public static class HashtableUtils
	{
		public static int GetInt(this Hashtable json, string key)
		{
			return json.GetInt32(key);
		}
	}
}
