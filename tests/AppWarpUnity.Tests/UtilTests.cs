/*
 * xUnit tests for Util. They fix the signature for known inputs, require the timestamp to be
 * within five seconds of the current Unix time, and list rejected usernames. They check that
 * property dictionaries survive a JSON round trip with non-string values coming back as text.
 * Malformed or non-object input makes both property parsers return null instead of throwing.
 */
namespace AppWarpUnity.Tests
{
	using System;
	using System.Collections.Generic;
	using com.shephertz.app42.gaming.multiplayer.client.util;
	using Xunit;

	public class UtilTests
	{
		[Fact]
		public void SignsAnAuthRequest()
		{
			Assert.Equal("S%2BtD7kQ8cEP0QBlYn7m0YXtXnrw%3D", Util.calculateSignature("myApiKey", "Unity_1.4", "alice", "1400000000", "mySecret"));
			Int64 now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Assert.InRange(Int64.Parse(Util.GetUTCFormattedTimestamp()), now - 5, now + 5);
		}

		[Fact]
		public void ChecksUsernames()
		{
			Assert.True(Util.isValidUsername("alice"));
			// The rejected names are null, empty, 26 characters long, or contain a comma,
			// semicolon, slash or backslash.
			foreach (String name in new String[] { null, "", new String('a', 26), "a,b", "a;b", "a/b", "a\\b" })
			{
				Assert.False(Util.isValidUsername(name), name);
			}
		}

		[Fact]
		public void TablePropertiesRoundTripThroughJson()
		{
			// Embedded quotes and a trailing backslash exercise the escaping in Quote and the
			// unescaping in ReadString.
			Dictionary<String, Object> properties = new Dictionary<String, Object> { { "map", "the \"old\" forest\\" }, { "max", 4 } };
			String json = Util.GetJsonObjectFromDictionary(properties).ToString();
			Dictionary<String, Object> parsed = Util.GetDictionaryFromProperties(json);
			Assert.Equal(new Dictionary<String, Object> { { "map", "the \"old\" forest\\" }, { "max", "4" } }, parsed);
		}

		[Fact]
		public void ParsesPropertiesString()
		{
			Dictionary<String, String> parsed = Util.GetStringDictionaryFromProperties(" { \"max\" : 4.5e1 , \"open\":true,\"name\":\"say \\\"hi\\u0021\\\"\" } ");
			Assert.Equal(new Dictionary<String, String> { { "max", "4.5e1" }, { "open", "true" }, { "name", "say \"hi!\"" } }, parsed);
		}

		/// <summary>
		/// Each case fails at a different step: an unclosed object, a broken key, a missing colon,
		/// a trailing comma, trailing text, a partial literal, and a top-level value that is not an
		/// object.
		/// </summary>
		[Theory]
		[InlineData("{\"a\":\"b\"")]
		[InlineData("{\"a:\"b\"}")]
		[InlineData("{\"a\" \"b\"}")]
		[InlineData("{\"a\":\"b\",}")]
		[InlineData("{\"a\":\"b\"} x")]
		[InlineData("{\"a\":tru}")]
		[InlineData("\"not an object\"")]
		public void MalformedOrNonObjectPropertiesGiveNull(String input)
		{
			Assert.Null(Util.GetStringDictionaryFromProperties(input));
			Assert.Null(Util.GetDictionaryFromProperties(input));
		}
	}
}
