// Stands in for LitJson's Lexer (its tokenizer; the game's api/LitJson/FsmContext.cs keeps one): reads the tokens
// of a JSON text with System.Text.Json's Utf8JsonReader and builds the JsonData they spell.
using System;
using System.Text;
using System.Text.Json;

namespace LitJson {
public class Lexer {
	readonly byte[] input;

	internal Lexer(string text) {
		input = Encoding.UTF8.GetBytes(text);
	}

	// the whole text as one value; malformed or empty text throws JsonException
	internal JsonData read() {
		Utf8JsonReader reader = new Utf8JsonReader(input, new JsonReaderOptions { CommentHandling = JsonCommentHandling.Skip });
		try {
			if(!reader.Read()) throw new JsonException("Input doesn't contain a JSON value");
			JsonData value = readValue(ref reader);
			if(reader.Read()) throw new JsonException("Input has text after the JSON value");
			return value;
		}
		catch(System.Text.Json.JsonException e) {
			throw new JsonException(e.Message, e);
		}
	}

	// a JSON null is a null JsonData; numbers are int if they fit, else long, else (or with . e E) double
	static JsonData readValue(ref Utf8JsonReader reader) {
		switch(reader.TokenType) {
			case JsonTokenType.StartObject:
				JsonData obj = new JsonData();
				obj.asObject();
				while(reader.Read() && reader.TokenType != JsonTokenType.EndObject) {
					string key = reader.GetString();
					reader.Read();
					obj[key] = readValue(ref reader);
				}
				return obj;
			case JsonTokenType.StartArray:
				JsonData array = new JsonData();
				array.asArray();
				while(reader.Read() && reader.TokenType != JsonTokenType.EndArray) array.Add(readValue(ref reader));
				return array;
			case JsonTokenType.String: return reader.GetString();
			case JsonTokenType.True: return true;
			case JsonTokenType.False: return false;
			case JsonTokenType.Null: return null;
		}
		if(reader.ValueSpan.IndexOfAny((byte)'.', (byte)'e', (byte)'E') < 0) {
			if(reader.TryGetInt32(out int i)) return i;
			if(reader.TryGetInt64(out long l)) return l;
		}
		return reader.GetDouble();
	}
}
}
