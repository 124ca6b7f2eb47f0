/*
 * Fills a fixed key-to-text table on first lookup and returns the text for a key, logging each
 * requested key.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringRes
{
	private static Dictionary<string, string> textString;

	public static void Init()
	{
		StringRes.textString = new Dictionary<string, string>();
		StringRes.textString.Add("Kill it", "Kill it!");
		StringRes.textString.Add("Step", "Step");
		StringRes.textString.Add("BEST STEP", "BEST STEP");
		StringRes.textString.Add("GAME OVER", "GAME OVER");
		StringRes.textString.Add("SUCCESS", "SUCCESS!");
		StringRes.textString.Add("TRY AGAIN", "TRY AGAIN");
		StringRes.textString.Add("FAIL", "FAIL");
	}

	public static string GetInternationalString(string value)
	{
		if (StringRes.textString == null)
		{
			StringRes.Init();
		}
		Debug.Log("value" + value);
		// An unknown key throws KeyNotFoundException, and a null key throws ArgumentNullException.
		return StringRes.textString[value];
	}
}
