// Stands in for LitJson's JsonData: one JSON node (object, array, string, int, long, double, bool, or still
// uninitialized). Objects keep their key order. Typed as LitJson is: a number that fits an int is an int, etc.
using System;
using System.Collections;
using System.Collections.Generic;

namespace LitJson {
public class JsonData : IDictionary {
	internal enum Kind { None, Object, Array, String, Int, Long, Double, Boolean }

	internal Kind kind;
	internal object value;
	OrderedDictionary<string, JsonData> obj;
	List<JsonData> arr;

	public JsonData() {
	}

	JsonData(Kind kind, object value) {
		this.kind = kind;
		this.value = value;
	}

	public bool IsArray => kind == Kind.Array;

	// an object or array has a count; a fresh or scalar node has none (as in LitJson)
	public int Count {
		get {
			if(kind == Kind.Array) return arr.Count;
			if(kind == Kind.Object) return obj.Count;
			throw new InvalidOperationException("The JsonData instance has to be initialized first");
		}
	}

	// a missing key throws KeyNotFoundException; setting a key turns a fresh node into an object
	public JsonData this[string key] {
		get { return asObject()[key]; }
		set { asObject()[key] = value; }
	}

	// by position, in an array or (in key order) in an object
	public JsonData this[int index] {
		get { return kind == Kind.Object ? obj.GetAt(index).Value : asArray()[index]; }
		set {
			if(kind == Kind.Object) obj.SetAt(index, value);
			else asArray()[index] = value;
		}
	}

	// appends to the array (a fresh node becomes one)
	public int Add(object value) {
		List<JsonData> list = asArray();
		list.Add(wrap(value));
		return list.Count - 1;
	}

	// whether this is an object holding the key
	public bool Contains(string key) {
		return kind == Kind.Object && obj.ContainsKey(key);
	}

	internal OrderedDictionary<string, JsonData> asObject() {
		if(kind == Kind.None) {
			kind = Kind.Object;
			obj = new OrderedDictionary<string, JsonData>();
		}
		if(kind != Kind.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
		return obj;
	}

	internal List<JsonData> asArray() {
		if(kind == Kind.None) {
			kind = Kind.Array;
			arr = new List<JsonData>();
		}
		if(kind != Kind.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
		return arr;
	}

	static JsonData wrap(object value) {
		switch(value) {
			case null: return null;
			case JsonData data: return data;
			case string s: return s;
			case int i: return i;
			case long l: return l;
			case double d: return d;
			case bool b: return b;
		}
		throw new ArgumentException("Unable to wrap the given object with JsonData");
	}

	public static implicit operator JsonData(bool data) { return new JsonData(Kind.Boolean, data); }
	public static implicit operator JsonData(double data) { return new JsonData(Kind.Double, data); }
	public static implicit operator JsonData(int data) { return new JsonData(Kind.Int, data); }
	public static implicit operator JsonData(long data) { return new JsonData(Kind.Long, data); }
	public static implicit operator JsonData(string data) { return new JsonData(Kind.String, data); }

	public static explicit operator int(JsonData data) {
		if(data.kind != Kind.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
		return (int)data.value;
	}

	public static explicit operator string(JsonData data) {
		if(data.kind != Kind.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
		return (string)data.value;
	}

	public static explicit operator bool(JsonData data) {
		if(data.kind != Kind.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
		return (bool)data.value;
	}

	// a scalar's own text (numbers and bools as .NET prints them: "12", "1.5", "True"), as LitJson does
	public override string ToString() {
		switch(kind) {
			case Kind.Object: return "JsonData object";
			case Kind.Array: return "JsonData array";
			case Kind.None: return "Uninitialized JsonData";
		}
		return value?.ToString();
	}

	IDictionary dictionary => asObject();

	bool IDictionary.IsFixedSize => false;
	bool IDictionary.IsReadOnly => false;
	object IDictionary.this[object key] {
		get { return this[(string)key]; }
		set { this[(string)key] = wrap(value); }
	}
	ICollection IDictionary.Keys => dictionary.Keys;
	ICollection IDictionary.Values => dictionary.Values;
	void IDictionary.Add(object key, object value) { asObject().Add((string)key, wrap(value)); }
	void IDictionary.Clear() { asObject().Clear(); }
	bool IDictionary.Contains(object key) { return asObject().ContainsKey((string)key); }
	IDictionaryEnumerator IDictionary.GetEnumerator() { return dictionary.GetEnumerator(); }
	void IDictionary.Remove(object key) { asObject().Remove((string)key); }
	bool ICollection.IsSynchronized => false;
	object ICollection.SyncRoot => this;
	void ICollection.CopyTo(Array array, int index) { dictionary.CopyTo(array, index); }
	IEnumerator IEnumerable.GetEnumerator() { return kind == Kind.Array ? arr.GetEnumerator() : dictionary.GetEnumerator(); }
}
}
