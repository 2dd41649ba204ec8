/*
 * Parses an XML sheet definition from a text asset during Awake into a top-level title, change
 * text and an ordered set of subsheets. Each subsheet holds options, and each option holds
 * paragraphs. ParseStream walks the nodes with an XmlTextReader and tracks the open subsheet and
 * option in local variables. Each content element is captured as inner markup: its node is
 * serialised and the outer tag is stripped with a regex. Unknown or misplaced tags are logged with
 * their file position and skipped.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;

[Serializable]
public class SheetOption {
	public int index;
	public string title;
	public string[] paragraphs;
	/// <summary>
	/// Paragraph text is inner markup and goes into the output as is, one &lt;p&gt; per line.
	/// </summary>
	public string Paragraphs2Html() {
		StringBuilder sb = new StringBuilder();
		foreach (string p in paragraphs)
			sb.Append("<p>").Append(p).Append("</p>\n");
		return sb.ToString();
	}
}

[Serializable]
public class SubSheet {
	public int index;
	public string id;
	/* dynamic contents */
	public string title;
	public string link;
	public string background;
	public string less;
	public string more;
	/* options */
	public SheetOption[] options;
}

[Serializable]
public class SubSheetCollection {
	int m_Count;
	ArrayList sheets;
	/// <summary>
	/// The first sheet added with a given id keeps that id. For example, adding ids a, b, a gives
	/// Count 3, and this["a"] returns index 0; the later sheet can only be reached by index.
	/// </summary>
	Hashtable id2index;
	public SubSheetCollection() {
		sheets = new ArrayList();
		id2index = new Hashtable();
	}
	public int Count {
		get {
			return sheets.Count;
		}
	}
	public SubSheet this[int index] {
		get {
			return (SubSheet) sheets[index];
		}
	}
	public SubSheet this[string id] {
		get {
			// An unknown id unboxes null to int and throws, so callers check Contains(string)
			// first.
			return (SubSheet) sheets[(int) id2index[id]];
		}
	}
	public SubSheetCollection Add(SubSheet s) {
		sheets.Add(s);
		if (s.id != null && !id2index.Contains(s.id))
			id2index[s.id] = Count - 1;
		m_Count = Count;
		return this;
	}
	public bool Contains(int index) {
		return (index >= 0 && index < Count);
	}
	public bool Contains(string id) {
		return id2index.Contains(id);
	}
	public IEnumerator GetEnumerator() {
		return sheets.GetEnumerator();
	}
}

[AddComponentMenu("Strategic/GUI/Option Sheet")]
public class OptionSheet : MonoBehaviourExt {
	public Script sheetSource;
	
	[System.NonSerialized]
	public string title;
	[System.NonSerialized]
	public string change;
	[System.NonSerialized]
	public SubSheetCollection subSheets;

	static Regex reInnerHTML = new Regex(@"^\s*<([^>]+)>(?<innerHTML>.*)</([^>]+)>\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.Compiled);

	void Awake() {
		if (sheetSource != null) {
			// Flush is needed to push the written bytes into the stream before rewinding. The
			// reader then starts at offset 0.
			MemoryStream s = new MemoryStream();
			StreamWriter w = new StreamWriter(s);
			w.Write(sheetSource.text);
			w.Flush();
			s.Seek(0, SeekOrigin.Begin);
			ParseStream(s);
		} else
			Debug.LogError("You have to attach a text file to the sheetSource parameter", this);
	}
	
	void ParseStream(Stream s) {
		XmlTextReader reader = new XmlTextReader(s);
		// With no resolver, external DTDs and entities are not fetched.
		reader.XmlResolver = null;
		// Whitespace arrives as its own node type, and the Whitespace case skips it.
		reader.WhitespaceHandling = WhitespaceHandling.All;
		subSheets = new SubSheetCollection();

		/* This is really awkward and should be replaced with something smarter. */
		SubSheet subSheet = null;
		// Parser state. subSheet is null at the top level and option is null outside an option.
		// The two lists collect children until the matching end tag turns them into arrays.
		SheetOption option = null;
		ArrayList optionList = null;
		ArrayList paragraphList = null;
		
		// Each branch below must advance the reader, either with Read or with a call that consumes
		// the whole element; otherwise the loop would not move forward.
		reader.Read();
		while (!reader.EOF) {
			switch (reader.NodeType) {
			case XmlNodeType.Element:
			switch (reader.Name) {
			case "sheet":
				reader.Read();
				break;
			// The title goes to the innermost open scope: the option, else the subsheet, else the
			// sheet.
			case "title":
			{
				// This call consumes the whole element including its end tag, so no extra Read
				// follows.
				string _title = XmlNodeToInnerHTML(reader);
				if (subSheet == null)
					title = _title;
				else if (option == null)
					subSheet.title = _title;
				else
					option.title = _title;
				break;
			}
			case "change":
			{
				string _change = XmlNodeToInnerHTML(reader);
				if (subSheet == null)
					change = _change;
				else
					Debug.LogError(string.Format("<{0}> is only valid inside top-level <sheet> tag. {1}:({2},{3})", "change", sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				break;
			}
			case "link":
			{
				string _link = XmlNodeToInnerHTML(reader);
				if (subSheet == null || option != null)
					Debug.LogError(string.Format("<{0}> is only valid inside <subsheet> tags. {1}:({2},{3})", "link", sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				else
					subSheet.link = _link;
				break;
			}
			case "background":
			{
				string _background = XmlNodeToInnerHTML(reader);
				if (subSheet == null || option != null)
					Debug.LogError(string.Format("<{0}> is only valid inside <subsheet> tags. {1}:({2},{3})", "background", sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				else
					subSheet.background = _background;
				break;
			}
			case "less":
			{
				string _less = XmlNodeToInnerHTML(reader);
				if (subSheet == null || option != null)
					Debug.LogError(string.Format("<{0}> is only valid inside <subsheet> tags. {1}:({2},{3})", "less", sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				else
					subSheet.less = _less;
				break;
			}
			case "more":
			{
				string _more = XmlNodeToInnerHTML(reader);
				if (subSheet == null || option != null)
					Debug.LogError(string.Format("<{0}> is only valid inside <subsheet> tags. {1}:({2},{3})", "more", sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				else
					subSheet.more = _more;
				break;
			}
			case "p":
			{
				string _p = XmlNodeToInnerHTML(reader);
				if (option == null)
					Debug.LogError(string.Format("<{0}> is only valid inside <option> tags. {1}:({2},{3})", "p", sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				else
					paragraphList.Add(_p);
				break;
			}
			// The index is taken from the current count, which is the position the subsheet will
			// hold once it is added at its end tag. Only the id attribute is read.
			case "subsheet":
				subSheet = new SubSheet();
				optionList = new ArrayList();
				subSheet.index = subSheets.Count;
				if (reader.HasAttributes) {
					while (reader.MoveToNextAttribute()) {
						if (reader.Name == "id") {
							subSheet.id = reader.Value;
							break;
						}
					}
				}
				reader.Read();
				break;
			case "option":
				reader.Read();
				option = new SheetOption();
				paragraphList = new ArrayList();
				// The index is the number of options already collected in this subsheet.
				option.index = optionList.Count;
				break;
			// The whole element and its children are consumed so that parsing resumes after its
			// end tag.
			default:
				Debug.LogError(string.Format("Unexpected tag <{0}>...</{0}>. {1}:({2},{3})", reader.Name, sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				XmlSkipNode(reader);
				break;
			}
			break;
			case XmlNodeType.EndElement:
			switch (reader.Name) {
			case "sheet":
				reader.Read();
				break;
			case "subsheet":
				reader.Read();
				// Freezes the collected options into an array and appends the subsheet, then
				// returns to top-level state.
				subSheet.options = (SheetOption[]) Array.CreateInstance(typeof(SheetOption), optionList.Count);
				optionList.CopyTo(subSheet.options, 0);
				subSheets.Add(subSheet);
				subSheet = null;
				optionList = null;
				break;
			case "option":
				reader.Read();
				// Freezes the paragraphs and appends the option to the open subsheet's list.
				option.paragraphs = (string[]) Array.CreateInstance(typeof(string), paragraphList.Count);
				paragraphList.CopyTo(option.paragraphs, 0);
				optionList.Add(option);
				option = null;
				paragraphList = null;
				break;
			default:
				Debug.LogError(string.Format("Unexpected end tag </{0}>. {1}:({2},{3})", reader.Name, sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				reader.Read();
				break;
			}
			break;
			case XmlNodeType.Comment:
			case XmlNodeType.Whitespace:
				reader.Read();
				break;
			// Text reaching here sits outside any content element, because content elements are
			// consumed whole.
			case XmlNodeType.Text:
				Debug.LogError(string.Format("Bare text is only valid inside <p> tags. {0}:({1},{2})", sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				reader.Read();
				break;
			default:
				// other tags
				Debug.LogError(string.Format("Unexpected tag type {0}. {1}:({2},{3})", reader.NodeType, sheetSource.name, reader.LineNumber, reader.LinePosition), sheetSource);
				reader.Read();
				break;
			}
		}
	}
		
	/// <summary>
	/// The regex requires an opening tag, content and a closing tag across the whole string, and
	/// Singleline lets the content span lines. The greedy capture keeps nested tags, so
	/// &lt;title&gt;Tax &lt;b&gt;up&lt;/b&gt;&lt;/title&gt; gives "Tax &lt;b&gt;up&lt;/b&gt;". A
	/// self-closing &lt;title/&gt; does not match and yields "".
	/// </summary>
	private static string XmlNodeToInnerHTML(XmlTextReader reader) {
		Match m = reInnerHTML.Match(XmlNodeToString(reader));
		if (m.Success) {
			return m.Groups["innerHTML"].Value;
		} else {
			Debug.LogError("Internal error: Could not extract inner contents of node");
			return "";
		}
	}
	
	/// <summary>
	/// WriteNode copies the current node and its subtree and moves the reader past it. The copy is
	/// written to memory and read back as a string.
	/// </summary>
	private static string XmlNodeToString(XmlTextReader reader) {
		MemoryStream memStream = new MemoryStream();
		XmlTextWriter writer = new XmlTextWriter(memStream, new UTF8Encoding());
		writer.WriteNode(reader, true);
		
		writer.Flush();
		memStream.Seek(0, SeekOrigin.Begin);
		StreamReader sr = new StreamReader(memStream);
		return sr.ReadToEnd();
	}
	
	/// <summary>
	/// Same copy into Stream.Null, used only to move the reader past the element.
	/// </summary>
	private static void XmlSkipNode(XmlTextReader reader) {
		XmlTextWriter writer = new XmlTextWriter(Stream.Null, new UTF8Encoding());
		writer.WriteNode(reader, true);
		writer.Flush();
	}
	
}
