/*
 * SetupSearchable starts a coroutine on Root.coro that yields 1f once and then ends, while
 * AddSearchable and DeleteSearchable have empty bodies.
 */
using System.Collections.Generic;
using MEC;
using Common;

public class AppSearch
{
	public static void AddSearchable(string key, string title, string content, string keywords, string iconPath)
	{
	}

	public static void DeleteSearchable(string key)
	{
	}

	public static void SetupSearchable()
	{
		Root.coro.RunCoroutine(AsyncInitSearchable());
	}

	static IEnumerator<float> AsyncInitSearchable()
	{
		yield return 1f;
	}
}
