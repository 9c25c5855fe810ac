/*
 * Builds the rich text of a TextMesh from text. The text is split into words: ASCII runs, single
 * wide characters, recognized size or color tags, and <p> breaks. Each run of same-type words is
 * wrapped in a size tag for that type, and open format tags are reapplied inside each block. When
 * multiLine is set, each word is measured on a shared hidden TextRuler mesh, and a line break is
 * added once the running width reaches width. Update rebuilds only when the inputs differ from the
 * pre* snapshot taken at the last rebuild.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(TextMesh))]
public class TextMeshEx : MonoBehaviour {
	public TextMesh textMesh;
	public string text;
	/// <summary>
	/// Font size used for ASCII words; UTF8FontSize is used for characters that take more than one
	/// UTF-8 byte.
	/// </summary>
	public int nonUTF8FontSize;
	public int UTF8FontSize;
	private int preFontSize;
	private int preUTF8FontSize;
	
	public bool multiLine;
	/// <summary>
	/// Wrap width in world units, the same units as the renderer bounds that measure() returns.
	/// </summary>
	public float width = 1;
	private bool preMultiLine;
	/// <summary>
	/// Starts out different from width's default of 1, so the first Update rebuilds unless width is
	/// 2.
	/// </summary>
	private float preWidth = 2;

	public Renderer renderer{
		get{return GetComponent<Renderer>();}
	}
	
	public Color color{
		set{textMesh.color = value;}
		get{return textMesh.color;}
	}

	/// <summary>
	/// One piece of split text: an ASCII run, a single wide character, a &lt;p&gt; break, or an
	/// opening or closing format tag.
	/// </summary>
	private class Word{
		public enum WordType{wideChar, asciiChar, newline, tagStart, tagEnd}
		public string content;
		public WordType type;
		public Word(string content, WordType type){
			this.content = content;
			this.type = type;
		}
	}
	
	/// <summary>
	/// A tag is recognized if it contains one of these names anywhere; other tags stay as plain
	/// text.
	/// </summary>
	private readonly string[] allowedTags = new string[]{"size", "color"};
	private string preText = string.Empty;
	/// <summary>
	/// Static, so every TextMeshEx shares one measuring mesh.
	/// </summary>
	protected static TextMesh textRuler = null;
	
	void Start() {
		initialize();
	}

	void initialize() {
		textMesh = GetComponent<TextMesh>();
		// Size 0 leaves the base size to the font; the real sizes come from the size tags that
		// sizedText inserts.
		textMesh.fontSize = 0;
		textMesh.richText = true;
	}

	void OnDrawGizmosSelected() {
		if (!multiLine) {
			return;
		}

		if ((textMesh == null) || (!renderer.enabled)) {
			return;
		}

		Vector3 start;

		// The wrap line starts at the left edge implied by the anchor: at the position, half the
		// width to the left, or the full width to the left.
		if (textMesh.anchor == TextAnchor.UpperLeft || textMesh.anchor == TextAnchor.MiddleLeft || textMesh.anchor == TextAnchor.LowerLeft) {
			start = transform.position;
		} else if (textMesh.anchor == TextAnchor.UpperCenter || textMesh.anchor == TextAnchor.MiddleCenter || textMesh.anchor == TextAnchor.LowerCenter) {
			start = transform.position - width / 2 * Vector3.right;
		} else {
			start = transform.position - width * Vector3.right;
		}

		Debug.DrawLine(start, start + width * Vector3.right, Color.green);
	}

	void Update() {
		// Skips the rebuild when nothing has changed since the last snapshot.
		if (text == preText && nonUTF8FontSize == preFontSize && UTF8FontSize == preUTF8FontSize && multiLine == preMultiLine  && width == preWidth) {
			return;
		}
		forceUpdate();
	}
	
	public void setText(string text) {
		this.text = text;
		forceUpdate();
	}

	public void forceUpdate() {
		if (textMesh == null) {
			initialize();
		}
		// The snapshot is taken first, so Update stays idle until an input changes again.
		preText = text;
		preFontSize = nonUTF8FontSize;
		preUTF8FontSize = UTF8FontSize;
		preMultiLine = multiLine;
		preWidth = width;

		textMesh.text = sizedText(text);
	}

	//===========================================================================================================
	// private functions
	//===========================================================================================================
	private string sizedText(string input) {
		if (string.IsNullOrEmpty(input)) {
			return string.Empty;
		}

		List<Word> words = splitWord(input);
		// Text made only of tags or <p> breaks yields an empty string.
		int  index = words.FindIndex(x => {return x.type == Word.WordType.asciiChar || x.type == Word.WordType.wideChar;});
		if (index < 0) {
			return string.Empty;
		}

		string result = string.Empty;
		bool inSizeChange = false;
		float lineWidth = 0f;
		List<string> tagStack = new List<string>();
		List<string> tagEndStack = new List<string>();
		// Example: "ab cd" splits into the ASCII words "ab " and "cd", which gives "<size=N>ab
		// cd</size>", where N is nonUTF8FontSize; a single size block covers both words.
		for (index = 0 ; index < words.Count; index++) {
			Word word = words[index];
			string line = string.Empty;
			float tagWordLen = 0f;
			if(word.type == Word.WordType.asciiChar) {
				if (!inSizeChange) {
					line += sizeString(nonUTF8FontSize);
					line += getFormatTagStarts(tagStack);
				}
				line += word.content;
				// Leaves the size block open when the next word is the same type, so neighbouring
				// words share one open and one close tag.
				inSizeChange = (index != words.Count - 1) && (words[index + 1].type == word.type);
				if (!inSizeChange) {
					line += getFormatTagEnds(tagEndStack);
					line += "</size>";
				}
				tagWordLen = (multiLine)? measure(word) : 0;
			}
			else if(word.type == Word.WordType.wideChar) {
				if (!inSizeChange) {
					line += sizeString(UTF8FontSize);
					line += getFormatTagStarts(tagStack);
				}
				line += word.content;
				inSizeChange = (index != words.Count - 1) && (words[index + 1].type == word.type);
				if (!inSizeChange) {
					line += getFormatTagEnds(tagEndStack);
					line += "</size>";
				}
				tagWordLen = (multiLine)? measure(word) : 0;
			}
			else if (word.type == Word.WordType.newline) {
				// A <p> break starts a new line, so the width count starts again from zero.
				line += "\n";
				lineWidth = 0;
			}
			else if (word.type == Word.WordType.tagStart) {
				pushFormatTag(tagStack, tagEndStack, word.content);
			}
			else if (word.type == Word.WordType.tagEnd) {
				popFormatTag(tagStack, tagEndStack, word.content);
			}

			// Example: width 1, a line at 0.7 and a word of 0.4 give 1.1 >= 1, so a break goes
			// before the word and the line width becomes 0.4.
			if (multiLine && (lineWidth + tagWordLen >= width)) {
				result += "\n";
				result += line;
				lineWidth = tagWordLen;
			}
			else {
				result += line;
				lineWidth += tagWordLen;
			}
		}

		return result;
	}

	private string getFormatTagStarts(List<string> tagStart) {
		string start = string.Empty;
		for(int i = 0; i < tagStart.Count; i++) {
			start += tagStart[i];
		}
		return start;
	}

	private string getFormatTagEnds(List<string> tagEnd) {
		string end = string.Empty;
		// Closing tags are added in reverse order of opening, so they nest correctly.
		for(int i = tagEnd.Count - 1; i >= 0; i--) {
			end += tagEnd[i];
		}
		return end;
	}

	private void pushFormatTag(List<string> tagStart, List<string> tagEnd, string tag) {
		// Example: "<color=#f00>" has '=' at 6, before '>', so the name is Substring(1, 5),
		// "color", and the end tag is "</color>"; a tag without '=' is cut at '>'.
		int index1 = tag.IndexOf("=");
		index1 = (index1 > 0)? index1 : int.MaxValue;

		int index2 = tag.IndexOf(">");
		string tagEndStr = "</" + tag.Substring(1, ((index2 > index1)? index1 : index2) - 1) + ">";

		tagStart.Add(tag);
		tagEnd.Add(tagEndStr);
	}

	private void popFormatTag(List<string> tagStart, List<string> tagEnd, string tag) {
		// Removes the earliest matching entry from both lists, which keeps them in step.
		int index = tagEnd.FindIndex(x => x == tag);
		if (index >= 0 ) {
			tagStart.RemoveAt(index);
			tagEnd.RemoveAt(index);
		}
	}

	private bool isWideChar(string input) {
		// Any character that takes more than one UTF-8 byte, which means any non-ASCII character,
		// counts as wide.
		return (Encoding.UTF8.GetBytes(input).Length != 1)? true : false;
	}
	
	private string sizeString(int size) { return "<size=" + size.ToString() + ">"; }

	private List<Word> splitWord(string input) {
		List<Word> words = new List<Word>();
		
		// Expects a non-empty string; sizedText checks for this before the call.
		string word = input[0].ToString();
		bool isWideCharLastTime = isWideChar(input[0].ToString());
		
		bool widecharFlag;
		for(int i = 1; i < input.Length; i++) {
			widecharFlag = isWideChar(input[i].ToString());
			// Each wide character becomes a word of its own and also ends the current ASCII word.
			if (widecharFlag) {
				addWord(words, word);
				word = input[i].ToString();
				isWideCharLastTime = true;
			} else {
				if(isWideCharLastTime) {
					addWord(words, word);
					word = input[i].ToString();
				}
				else if (input[i] == '<') {
					addWord(words, word);
					word = input[i].ToString();
				}
				else if(input[i] == ' ' || input[i] == '-' || input[i] == '>') {
					word += input[i].ToString();
					addWord(words, word);
					word = string.Empty;
				}
				else {
					word += input[i];
				}
				isWideCharLastTime = false;
			}
		}
		
		addWord(words, word);
		return words;
	}
	
	private void addWord(List<Word> target, string w){
		if (string.IsNullOrEmpty(w)) { return; }
		
		if ( isWideChar(w[0].ToString()) ){
			target.Add(new Word(w, Word.WordType.wideChar));
		} else if (w == "<p>" || w == "<P>") {
			target.Add(new Word(w, Word.WordType.newline));
		} else if (w.Length > 2 && w.Substring(0,2) == "</" && w[w.Length-1] == '>') {
			if(isTag(w)) { target.Add(new Word(w, Word.WordType.tagEnd)); }
			else { target.Add(new Word(w, Word.WordType.asciiChar)); }
		} else if(w[0] == '<' && w[w.Length-1] == '>') {
			if(isTag(w)) { target.Add(new Word(w, Word.WordType.tagStart)); }
			else { target.Add(new Word(w, Word.WordType.asciiChar)); }
		} else {
			target.Add(new Word(w, Word.WordType.asciiChar));
		}
	}

	private bool isTag(string s) {
		for(int i = 0; i < allowedTags.Length; i++) {
			if(s.Contains(allowedTags[i])) { return true; }
		}
		return false;
	}

	private float measure(Word input) {
		if (string.IsNullOrEmpty(input.content)) { return 0; }
		if(input.type != Word.WordType.asciiChar && input.type != Word.WordType.wideChar) { return 0; }

		// Uses the scene's TextRuler if one exists; otherwise it creates one from Resources 100
		// units below the origin.
		if (textRuler == null) { 
			if(GameObject.Find( "TextRuler" ) != null)
				textRuler= GameObject.Find ("TextRuler").GetComponent<TextMesh>();
			else{
				textRuler = (Instantiate(Resources.Load<Transform>("UI/TextRuler"), Vector3.down * 100, Quaternion.identity) as Transform).GetComponent<TextMesh>();
				textRuler.name = "TextRuler";
			}
		}
		
		if(input.type == Word.WordType.wideChar) { textRuler.fontSize = UTF8FontSize; }
		else { textRuler.fontSize = nonUTF8FontSize; }
		
		textRuler.text = input.content;
		// The ruler's font size is set for the word's type first, so the width in world units
		// matches how the word is drawn.
		return textRuler.GetComponent<Renderer>().bounds.size.x;
	}
}
