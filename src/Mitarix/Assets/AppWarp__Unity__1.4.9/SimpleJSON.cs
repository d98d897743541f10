/*
 * Minimal JSON for flat property objects. JSON parses with a cursor over the text and gives a
 * JSONClass for an object, or a plain JSONNode for a bare value, whose AsObject is then null.
 * Object values must be strings or the literals matched by Word, so nested objects and arrays are
 * rejected. JSONClass.ToString writes every value back as a quoted string, so numbers and literals
 * come back as text after a round trip. Malformed input throws FormatException.
 */
namespace com.shephertz.app42.gaming.multiplayer.client.SimpleJSON
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using System.Text.RegularExpressions;

	// A JSON value; Value is its text (a string's content, or a number, true, false or null as written).
	internal class JSONNode
	{
		internal readonly String Value;

		internal JSONNode(String value)
		{
			Value = value;
		}

		// This node as an object, or null when it is not one.
		internal JSONClass AsObject
		{
			get { return this as JSONClass; }
		}
	}

	// A JSON object of string keys and plain values.
	internal class JSONClass : JSONNode
	{
		/// <summary>
		/// Add uses the indexer, so a repeated key in parsed text keeps its last value instead of
		/// throwing.
		/// </summary>
		private readonly Dictionary<String, JSONNode> dictionary = new Dictionary<String, JSONNode>();

		internal JSONClass() : base(null)
		{
		}

		internal void Add(String key, String value)
		{
			dictionary[key] = new JSONNode(value);
		}

		internal Dictionary<String, JSONNode> getDictionary()
		{
			return dictionary;
		}

		private static String Quote(String text)
		{
			// Backslashes are escaped before quotes; the other order would double the backslash
			// added for each quote.
			return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		public override String ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<String, JSONNode> entry in dictionary)
			{
				// Anything past the opening brace means an earlier entry, so every entry after the
				// first gets a leading comma.
				if (sb.Length > 1)
				{
					sb.Append(',');
				}
				sb.Append(Quote(entry.Key)).Append(':').Append(Quote(entry.Value.Value));
			}
			return sb.Append('}').ToString();
		}
	}

	// Parses a properties string: an object whose values are strings, numbers, true, false or null.
	internal class JSON
	{
		/// <summary>
		/// \G pins the match to the start offset passed to Match, so a literal can't be found
		/// further along the text. "tru" matches no alternative and fails.
		/// </summary>
		private static readonly Regex Word = new Regex(@"\G(true|false|null|-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?)");
		private readonly String text;
		private Int32 pos;

		private JSON(String text)
		{
			this.text = text;
		}

		internal static JSONNode Parse(String text)
		{
			JSON parser = new JSON(text);
			// A bare top-level value such as "\"not an object\"" becomes a plain JSONNode.
			JSONNode node = parser.Peek() == '{' ? parser.ReadObject() : new JSONNode(parser.ReadValue());
			// This Peek skips trailing whitespace, so only non-space leftovers such as " x" raise
			// the error.
			parser.Peek();
			if (parser.pos < text.Length)
			{
				throw new FormatException("Unexpected text at " + parser.pos);
			}
			return node;
		}

		// Skips whitespace and gives the next character, or '\0' at the end.
		private Char Peek()
		{
			while (pos < text.Length && Char.IsWhiteSpace(text[pos]))
			{
				pos++;
			}
			return pos < text.Length ? text[pos] : '\0';
		}

		private void Expect(Char c)
		{
			if (Peek() != c)
			{
				throw new FormatException("Expected '" + c + "' at " + pos);
			}
			pos++;
		}

		private Char Next()
		{
			if (pos >= text.Length)
			{
				throw new FormatException("Unexpected end of text");
			}
			return text[pos++];
		}

		private JSONClass ReadObject()
		{
			JSONClass obj = new JSONClass();
			Expect('{');
			// At the end of the text Peek returns '\0'. The following Expect(',') or the
			// opening-quote check in ReadString then throws, so an unclosed object can't loop
			// forever.
			while (Peek() != '}')
			{
				// A comma is required only between pairs, so "{\"a\":\"b\",}" fails when
				// ReadString finds '}' where it needs a quote.
				if (obj.getDictionary().Count > 0)
				{
					Expect(',');
				}
				String key = ReadString();
				Expect(':');
				obj.Add(key, ReadValue());
			}
			// This steps over the '}' that Peek stopped on.
			pos++;
			return obj;
		}

		private String ReadValue()
		{
			if (Peek() == '"')
			{
				return ReadString();
			}
			Match word = Word.Match(text, pos);
			if (!word.Success)
			{
				throw new FormatException("Expected a value at " + pos);
			}
			pos += word.Length;
			return word.Value;
		}

		private String ReadString()
		{
			Expect('"');
			StringBuilder sb = new StringBuilder();
			Char c;
			// Next throws at the end of the text, so a string with no closing quote is rejected.
			while ((c = Next()) != '"')
			{
				if (c == '\\')
				{
					c = Next();
					// The escape letter's index selects the character at the same index in the
					// string below. For example, 'n' is at index 5, which gives '\n'.
					Int32 escape = "\"\\/bfnrt".IndexOf(c);
					if (c == 'u')
					{
						// The next four characters are read as hex: "0021" is 33, which is '!'.
						c = (Char)Int32.Parse(text.Substring(pos, 4), NumberStyles.AllowHexSpecifier);
						pos += 4;
					}
					else if (escape < 0)
					{
						throw new FormatException("Bad escape at " + pos);
					}
					else
					{
						c = "\"\\/\b\f\n\r\t"[escape];
					}
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
