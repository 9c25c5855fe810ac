// Stands in for LitJson's JsonMapper: JSON text to JsonData or to a plain object, and JsonData or plain objects,
// lists and dictionaries to JSON text. System.Text.Json does the reading (see Lexer) and the writing.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace LitJson {
/// <summary>
/// Reads JSON text into JsonData or a plain object through the lexer, and writes JsonData, lists,
/// dictionaries and objects with System.Text.Json's Utf8JsonWriter; the typed read is looser than
/// LitJson's in the cases marked below.
/// </summary>
public class JsonMapper {
	public static JsonData ToObject(string json) {
		return ToObject(new JsonReader(json));
	}

	public static JsonData ToObject(JsonReader reader) {
		return reader.lexer.read();
	}

	// fills a new T from the text's public fields and settable properties (unknown keys are skipped)
	public static T ToObject<T>(string json) {
		return (T)toType(ToObject(json), typeof(T));
	}

	public static string ToJson(object obj) {
		ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
		using(Utf8JsonWriter writer = new Utf8JsonWriter(buffer)) {
			write(writer, obj);
		}
		return Encoding.UTF8.GetString(buffer.WrittenSpan);
	}

	static object toType(JsonData data, Type type) {
		// A null node gives the type's default here, so a JSON null read into a non-nullable value
		// type becomes 0 or false, where LitJson throws a JsonException.
		if(data == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
		if(type == typeof(JsonData)) return data;
		type = Nullable.GetUnderlyingType(type) ?? type;
		if(data.kind == JsonData.Kind.Array) {
			Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
			foreach(JsonData entry in data.asArray()) list.Add(toType(entry, item));
			if(!type.IsArray) return list;
			Array array = Array.CreateInstance(item, list.Count);
			list.CopyTo(array, 0);
			return array;
		}
		if(data.kind == JsonData.Kind.Object) {
			// A dictionary type is created empty here, because each key is matched only against
			// fields and properties; LitJson adds each key as an entry instead.
			object instance = Activator.CreateInstance(type);
			foreach(KeyValuePair<string, JsonData> pair in data.asObject()) {
				FieldInfo field = type.GetField(pair.Key);
				PropertyInfo property = type.GetProperty(pair.Key);
				if(field != null) field.SetValue(instance, toType(pair.Value, field.FieldType));
				else if(property != null && property.CanWrite) property.SetValue(instance, toType(pair.Value, property.PropertyType));
			}
			return instance;
		}
		if(type.IsEnum) return Enum.ToObject(type, data.value);
		return Convert.ChangeType(data.value, type, CultureInfo.InvariantCulture);
	}

	static void write(Utf8JsonWriter writer, object obj) {
		if(obj is JsonData data) {
			writeData(writer, data);
			return;
		}
		switch(obj) {
			case null: writer.WriteNullValue(); return;
			case string s: writer.WriteStringValue(s); return;
			case bool b: writer.WriteBooleanValue(b); return;
			case float f: writeNumber(writer, f.ToString("R", CultureInfo.InvariantCulture)); return;
			case double d: writeNumber(writer, d.ToString("R", CultureInfo.InvariantCulture)); return;
			case IDictionary dictionary:
				writer.WriteStartObject();
				foreach(DictionaryEntry entry in dictionary) {
					writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					write(writer, entry.Value);
				}
				writer.WriteEndObject();
				return;
			case IEnumerable list:
				writer.WriteStartArray();
				foreach(object entry in list) write(writer, entry);
				writer.WriteEndArray();
				return;
		}
		// integers and enums (as their number)
		TypeCode code = Convert.GetTypeCode(obj);
		if(code == TypeCode.UInt64) {
			writer.WriteNumberValue(Convert.ToUInt64(obj));
			return;
		}
		if(code >= TypeCode.SByte && code <= TypeCode.Int64) {
			writer.WriteNumberValue(Convert.ToInt64(obj));
			return;
		}
		// any other object: its public fields and readable properties
		writer.WriteStartObject();
		foreach(FieldInfo field in obj.GetType().GetFields()) {
			if(field.IsStatic) continue;
			writer.WritePropertyName(field.Name);
			write(writer, field.GetValue(obj));
		}
		foreach(PropertyInfo property in obj.GetType().GetProperties()) {
			if(!property.CanRead || property.GetIndexParameters().Length > 0) continue;
			writer.WritePropertyName(property.Name);
			write(writer, property.GetValue(obj));
		}
		writer.WriteEndObject();
	}

	static void writeData(Utf8JsonWriter writer, JsonData data) {
		switch(data.kind) {
			case JsonData.Kind.Object:
				writer.WriteStartObject();
				foreach(KeyValuePair<string, JsonData> pair in data.asObject()) {
					writer.WritePropertyName(pair.Key);
					write(writer, pair.Value);
				}
				writer.WriteEndObject();
				return;
			case JsonData.Kind.Array:
				writer.WriteStartArray();
				foreach(JsonData entry in data.asArray()) write(writer, entry);
				writer.WriteEndArray();
				return;
			case JsonData.Kind.None: writer.WriteNullValue(); return;
		}
		write(writer, data.value);
	}

	// a double always shows a decimal point (1.0), so that it reads back as a double, as LitJson writes it
	static void writeNumber(Utf8JsonWriter writer, string number) {
		if(number.IndexOfAny(new char[] { '.', 'E', 'e' }) < 0) number += ".0";
		writer.WriteRawValue(number);
	}
}
}
