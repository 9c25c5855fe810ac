/*
 * Extension methods read one member of a JsonData object by key and return it as a bool, number,
 * string or array, falling back to a default when the key is absent. Each method first tests the
 * key through the IDictionary view, then converts the member, mostly through its string form. Only
 * Bool catches a conversion failure; the numeric readers let FormatException or OverflowException
 * escape.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace LitJson {
public static class JsonToValue {
	public static bool Bool(this JsonData json, string key, bool defaultValue = false) {
		bool value;
		if(((IDictionary)json).Contains(key)) {
			try {
				// Convert.ToBoolean accepts only "true" or "false" in any letter case, so a stored
				// "1" throws FormatException and yields defaultValue.
				value = Convert.ToBoolean(json[key].ToString());
			}
			catch(FormatException) {
				value = defaultValue;
			}
		}
		else {
			value = defaultValue;
		}
		return value;
	}

	public static int Int(this JsonData json, string key, int defaultValue = -1) {
		int value;
		if(((IDictionary)json).Contains(key)) {
			// A present but non-numeric or out-of-range value throws, and a stored -1 cannot be
			// told apart from the missing-key default.
			value = Convert.ToInt32(json[key].ToString());
		}
		else {
			value = defaultValue;
		}
		return value;
	}

	public static long Long(this JsonData json, string key, long defaultValue = -1) {
		long value;
		if(((IDictionary)json).Contains(key)) {
			value = Convert.ToInt64(json[key].ToString());
		}
		else {
			value = defaultValue;
		}
		return value;
	}

	public static float Float(this JsonData json, string key, float defaultValue = -1) {
		float value;
		if(((IDictionary)json).Contains(key)) {
			// Parsing uses the current culture, so the decimal separator expected in "1.5" depends
			// on the machine's locale.
			value = Convert.ToSingle(json[key].ToString());
		}
		else {
			value = defaultValue;
		}
		return value;
	}

	public static string String(this JsonData json, string key, string defaultValue = "") {
		string value;
		if(((IDictionary)json).Contains(key)) {
			value = json[key].ToString();
		}
		else {
			value = defaultValue;
		}
		return value;
	}

	public static int[] IntArray(this JsonData json, string key) {
		int[] value;
		if(((IDictionary)json).Contains(key)) {
			value = new int[json[key].Count];
			for(int i = 0; i < json[key].Count; i++) {
				value[i] = (int)json[key][i];
			}
		}
		else {
			// A missing key gives an empty array rather than null, so callers can loop without a
			// null check.
			value = new int[0];
		}
		return value;
	}

	public static float[] FloatArray(this JsonData json, string key) {
		float[] value;
		if(((IDictionary)json).Contains(key)) {
			value = new float[json[key].Count];
			for(int i = 0; i < json[key].Count; i++) {
				value[i] = Convert.ToSingle(json[key][i].ToString());
			}
		}
		else {
			value = new float[0];
		}
		return value;
	}

	public static string[] StringArray(this JsonData json, string key) {
		string[] value;
		if(((IDictionary)json).Contains(key)) {
			value = new string[json[key].Count];
			for(int i = 0; i < json[key].Count; i++) {
				value[i] = json[key][i].ToString();
			}
		}
		else {
			value = new string[0];
		}
		return value;
	}
}
}
