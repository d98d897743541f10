/*
 * Builds request signatures for the AppWarp multiplayer client and converts property tables
 * between dictionaries and SimpleJSON objects. calculateSignature packs its four values into a
 * table and hands it to Sign. Sign flattens the table in key order, computes an HMAC-SHA1 with the
 * secret key, then Base64- and URL-encodes the result. The other helpers validate user names and
 * parse property JSON into string-valued dictionaries, returning null when parsing fails.
 */
namespace com.shephertz.app42.gaming.multiplayer.client.util
{
	using System;
	using System.Collections.Generic;
	using com.shephertz.app42.gaming.multiplayer.client.SimpleJSON;
	using System.Text.RegularExpressions;
	using System.Security.Cryptography;
	using System.Text;
	using System.IO;
	
	internal class Util
	{
		internal const Int32 Max_Property_Size_Bytes = 2048;

		internal const Int32 WarpAgentKeepAliveInterval = 2000;
		internal const String AppWarpVersion = "Unity_1.4";
		internal const String WarpServerKeepAliveInterval = "6";
		
		
		/// <summary>
		/// Mutable static settings shared by every caller in the process, unlike the constants
		/// above.
		/// </summary>
		internal static String WarpServerHost = "";
		internal static Int32 WarpServerPort = 12346;
		internal static Int32 RECOVERY_ALLOWANCE_TIME = 0;
		 
		
        	/// <summary>
        	/// Concatenates each key directly followed by its value, with no separators, after
        	/// sorting the keys. For example, {b:2, a:1} becomes "a1b2".
        	/// </summary>
        	private static  String SortAndConvertTableToString(
		Dictionary<String, String> dics)
        	{
		        Console.WriteLine("SortAndConvertTableToString");
		        List<String> keyList=new List<String>(dics.Keys);
		
		        
			keyList.Sort();
			Console.WriteLine(keyList.ToArray()[0]);
			StringBuilder sb = new StringBuilder();
			foreach (String item in keyList)
			{ 
			    sb.Append(item);
			    sb.Append(dics[item]);
			}
			Console.WriteLine(sb+"");
		        return sb.ToString();
        	}

		/// <summary>
		/// Hashes the UTF-8 bytes of the input and returns the 20-byte SHA-1 MAC as a 28-character
		/// Base64 string.
		/// </summary>
		internal static String ComputeHmac(String input, byte[] key)
		{
			Console.WriteLine("ComputeHmac");

			HMACSHA1 hmac = new HMACSHA1(key);
			byte[] bytes = Encoding.UTF8.GetBytes(input);
			MemoryStream ms = new MemoryStream(bytes);
			return Convert.ToBase64String(hmac.ComputeHash(ms));
		}
		
		// Computes the signature from the request parameter list
        	internal static String Sign(String secretKey, Dictionary<String, String> paramsList)
		{
			 Console.WriteLine("Sign");
		        String sortedString = SortAndConvertTableToString(paramsList);
		
		        // Compute the signature
		        String signature = ComputeHmac(sortedString, Encoding.UTF8.GetBytes(secretKey));
		        Console.WriteLine("signature: " + signature);
		        // Base64 output can contain '+', '/' and '='; escaping them keeps the signature
		        // usable as a URL parameter.
		        String value = Uri.EscapeDataString(signature);
		        value = value.Replace("%20", "+");
		        Console.WriteLine("value: " + value);

		        // Any percent escape written with lowercase hex digits is raised to uppercase, so
		        // a lowercase form like %2b would become %2B.
		        return Regex.Replace(value, "(%[0-9a-f][0-9a-f])", m => m.Value.ToUpper());
		}

		//Gets the current Unix time stamp in seconds
		internal static String GetUTCFormattedTimestamp()
		{
			// Seconds are truncated to a whole number. For example, 90.7 seconds after the epoch
			// yields "90".
			uint unixTimestamp = (uint)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;  
        		return unixTimestamp.ToString();
		} 
		
		// Computes the signature from the service parameter list.
		internal static String calculateSignature(
		String apiKey, String version, String user,
		String timeStamp, String secretKey)
		{
		        Console.WriteLine("calculateSignature");
		        // After sorting, the signed string is
		        // "apiKey"+apiKey+"timeStamp"+timeStamp+"user"+user+"version"+version. The
		        // insertion order here does not matter.
		        Dictionary<String, String> requestParamsList = new Dictionary<String, String>();
		        requestParamsList.Add("apiKey", apiKey);
		        requestParamsList.Add("version", version);
		        requestParamsList.Add("timeStamp", timeStamp);
		        requestParamsList.Add("user", user);
		        return Sign(secretKey, requestParamsList);
		}
		
		// To prepare a JSON object for all the table properties.
		internal static JSONClass GetJsonObjectFromDictionary(Dictionary<String, Object> tableProperties)
		{
			JSONClass obj=new JSONClass();
		
		        try
		        {
		            foreach (KeyValuePair<String, Object> entry in tableProperties)
		            {
		                // Every value is stored as its ToString text, so numbers and booleans
		                // reach the JSON as strings. If an entry throws, the entries added before
		                // it are still returned.
		                obj.Add(entry.Key, entry.Value.ToString());
		            }
		        }
		        catch (Exception ex)
		        {
		            Console.WriteLine(ex.Message);
		        }
		        return obj;	
		}
		
		internal static bool isValidUsername(string name){
																					
			// A valid name has 1 to 25 characters and none of the four separator characters
			// checked below.
			if(name == null || name.Length <= 0 || name.Length > 25){
				return false;
			}
			if(name.Contains(",") || name.Contains(";") || name.Contains("/") || name.Contains("\\"))
			{
				return false;
			}
			
			return true;
		}

		internal static Dictionary<String, Object> GetDictionaryFromProperties(String input){
			  Dictionary<String, Object> table = new Dictionary<String, Object>();
			try
			{
				JSONNode json = SimpleJSON.JSON.Parse(input);
		        	JSONClass tableObj = json.AsObject;
		        	Dictionary<String, JSONNode> jsonTable = tableObj.getDictionary(); 
		        	
		        	foreach(KeyValuePair<String, JSONNode> entry in jsonTable)
					{
					    // Each value is the node's string form, so the Object values are always
					    // strings. A duplicate key or a parse error makes the method return null.
					    table.Add(entry.Key, entry.Value.Value);
					}
					return table;
			 }
			 catch(Exception ex)
			 {
			 		Console.WriteLine(ex.Message);
			 		 return null;
			 }			
		}
		
		//To parse the properties string to Dictionary 
		internal static Dictionary<String, String> GetStringDictionaryFromProperties(String input){
			Dictionary<String, String> table = new Dictionary<String, String>();
			try
			{
				JSONNode json = SimpleJSON.JSON.Parse(input);
		        	JSONClass tableObj = json.AsObject;
		        	Dictionary<String, JSONNode> jsonTable = tableObj.getDictionary(); 
		        	
		        	foreach(KeyValuePair<String, JSONNode> entry in jsonTable)
					{
					    // Uses the same conversion as GetDictionaryFromProperties but is typed as
					    // String values, and also returns null on any exception.
					    table.Add(entry.Key, entry.Value.Value);
					}
					return table;
			 }
			 catch(Exception ex)
			 {
			 		Console.WriteLine(ex.Message);
			 		 return null;
			 }			
		}


	}

	
}
