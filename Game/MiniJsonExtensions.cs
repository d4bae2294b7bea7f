/*
 * Typed readers over decoded JSON Hashtables and ArrayLists, plus bridges from them to
 * JsonInterface objects. Conversions use the invariant culture, so a value that decoded as long,
 * double or a numeric string still converts to the requested type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public static class MiniJsonExtensions
{
	// A missing key reads as 0, false or null.
	public static int GetInt32(this Hashtable json, string key)
	{
		// A double is rounded to the nearest even integer, so 2.5 gives 2 and 3.5 gives 4; a value
		// outside int range throws OverflowException.
		return Convert.ToInt32(json[key], CultureInfo.InvariantCulture);
	}

	public static float GetFloat(this Hashtable json, string key)
	{
		return Convert.ToSingle(json[key], CultureInfo.InvariantCulture);
	}

	public static bool GetBoolean(this Hashtable json, string key)
	{
		return Convert.ToBoolean(json[key], CultureInfo.InvariantCulture);
	}

	public static string GetString(this Hashtable json, string key)
	{
		return json[key] == null ? null : Convert.ToString(json[key], CultureInfo.InvariantCulture);
	}

	public static List<T> asList<T>(this ArrayList list)
	{
		List<T> result = new List<T>(list.Count);
		foreach (object item in list)
		{
			// Items that are already T are cast directly. Others go through Convert.ChangeType, so
			// an int element becomes a float in asList<float>, while a null item throws when T is
			// a value type.
			result.Add(item is T ? (T)item : (T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture));
		}
		return result;
	}

	public static T[] asArray<T>(this ArrayList list)
	{
		return list.asList<T>().ToArray();
	}

	public static List<T> toList<T>(this ArrayList list) where T : JsonInterface, new()
	{
		List<T> result = new List<T>(list.Count);
		foreach (object item in list)
		{
			// Every element must be a Hashtable; an element of any other type throws
			// InvalidCastException at this cast.
			result.Add(((Hashtable)item).toObject<T>());
		}
		return result;
	}

	public static T[] toArray<T>(this ArrayList list) where T : JsonInterface, new()
	{
		return list.toList<T>().ToArray();
	}

	public static T toObject<T>(this Hashtable json) where T : JsonInterface, new()
	{
		T obj = new T();
		obj.FromJson(json);
		return obj;
	}

	public static T toObject<T>(this string json) where T : JsonInterface, new()
	{
		return json.hashtableFromJson().toObject<T>();
	}

	public static Hashtable hashtableFromJson(this string json)
	{
		// Gives null both for text that is not JSON and for JSON whose root is an array or a plain
		// value rather than an object.
		return MiniJSON.jsonDecode(json) as Hashtable;
	}
}
