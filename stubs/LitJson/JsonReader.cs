// Stands in for LitJson's JsonReader: the JSON text that JsonMapper.ToObject(JsonReader) reads, through its Lexer.
namespace LitJson {
public class JsonReader {
	internal readonly Lexer lexer;

	public JsonReader(string json_text) {
		lexer = new Lexer(json_text);
	}
}
}
