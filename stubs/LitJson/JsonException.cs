// Stands in for LitJson's JsonException: what JsonMapper.ToObject throws on text that is not JSON.
using System;

namespace LitJson {
public class JsonException : Exception {
	internal JsonException(string message) : base(message) {
	}

	internal JsonException(string message, Exception inner) : base(message, inner) {
	}
}
}
