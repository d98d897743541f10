/*
 * Runs the client utility helpers from a console: it signs an auth request for a sample user at
 * the current UTC timestamp, checks one valid and one invalid username, and sends a small
 * properties dictionary through JSON text and back.
 */
namespace Example
{
	using System;
	using System.Collections.Generic;
	using com.shephertz.app42.gaming.multiplayer.client.util;

	internal class Program
	{
		private static void Main()
		{
			String timeStamp = Util.GetUTCFormattedTimestamp();
			Console.WriteLine("Signature for alice at " + timeStamp + ": " + Util.calculateSignature("myApiKey", Util.AppWarpVersion, "alice", timeStamp, "mySecret"));
			Console.WriteLine("alice is a valid username: " + Util.isValidUsername("alice"));
			Console.WriteLine("a/b is a valid username: " + Util.isValidUsername("a/b"));
			String json = Util.GetJsonObjectFromDictionary(new Dictionary<String, Object> { { "map", "forest" }, { "max", 4 } }).ToString();
			Console.WriteLine("Properties as JSON: " + json);
			// The integer 4 prints back as its text "4", as the round-trip test also expects.
			foreach (KeyValuePair<String, Object> entry in Util.GetDictionaryFromProperties(json))
			{
				Console.WriteLine("Parsed back: " + entry.Key + " = " + entry.Value);
			}
		}
	}
}
