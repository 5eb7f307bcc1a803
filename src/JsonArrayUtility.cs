/*
 * Reads and writes JSON arrays through Unity's JsonUtility by wrapping them in an object with an
 * Items field, since JsonUtility cannot handle a bare top-level array.
 */
using System;
using UnityEngine;

public static class JsonArrayUtility
{
	public static T[] FromJson<T>(string json)
	{
		Wrapper<T> items = new Wrapper<T>();
		T[]        result = new T[0];

		try
		{
			items = JsonUtility.FromJson<Wrapper<T>>(json);

			// Null or missing Items gives an empty array rather than null, and a parse error is
			// logged and also returns the empty array.
			if (items == null || items.Items == null)
				return result;

			result = items.Items;
		}
		catch (ArgumentException e)
		{
			Debug.LogErrorFormat("Unity Garririx: JsonArrayUtility can't parse next message: {0}\nError message: {1}", json, e);
		}

		return result;
	}

	public static string ToJson<T>(T[] array)
	{
		Wrapper<T> wrapper = new Wrapper<T>
		{
			Items = array
		};
		return JsonUtility.ToJson(wrapper);
	}

	public static string ToJson<T>(T[] array, bool prettyPrint)
	{
		Wrapper<T> wrapper = new Wrapper<T>
		{
			Items = array
		};
		return JsonUtility.ToJson(wrapper, prettyPrint);
	}

	[Serializable]
	private class Wrapper<T>
	{
		public T[] Items;
	}
}
