/*
 * Converts between plist XML and object trees. Thaw parses the text, unwraps an optional plist
 * root and recurses through ThawNode; every dict then passes through ThawSpecial, which turns
 * reserved-key dicts back into null, enum values, IStorable objects or scene references. Freeze
 * writes a plist root and recurses through FreezeValue, which uses FreezeSpecial for those
 * reserved dicts. Types are named by full name and looked up in every loaded assembly. A scene
 * reference thaws only if an active object exists at the same path.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads and writes values as a property list (plist XML): array, dict with key, string, integer,
/// real, true and false. Thawing gives ArrayList, Hashtable, string, int, float and bool.
/// Freezing also keeps what a save game holds and a plist has no tag for, each as a dict with a
/// reserved key: an enum value ($enum, its type and number), an IStorable ($class and the items of
/// its GetArrayList), a scene object ($ref, its scene path and type) and null ($null).
/// </summary>
public static class Store
{
	public static object Thaw (string text)
	{
		XmlDocument doc = new XmlDocument ();
		// With no resolver, external DTDs and entities are not fetched during parsing.
		doc.XmlResolver = null;
		try {
			doc.LoadXml (text);
		} catch (XmlException e) {
			throw new FormatException ("Not a property list: " + e.Message, e);
		}
		XmlElement root = doc.DocumentElement;
		// A plist wrapper is optional; a bare dict or array root is also accepted.
		if (root.Name == "plist") {
			root = FirstElement (root);
			if (root == null)
				throw new FormatException ("Not a property list: the plist tag is empty");
		}
		return ThawNode (root);
	}

	public static object Thaw (Stream stream)
	{
		// The reader picks the encoding from a byte order mark, defaulting to UTF-8. Disposing the
		// reader also closes the stream.
		using (StreamReader reader = new StreamReader (stream))
			return Thaw (reader.ReadToEnd ());
	}

	public static void Freeze (object value, Stream stream)
	{
		XmlWriterSettings settings = new XmlWriterSettings ();
		// UTF-8 without a byte order mark. CloseOutput is left at its default, so the stream stays
		// open after the writer is disposed.
		settings.Encoding = new UTF8Encoding (false);
		using (XmlWriter w = XmlWriter.Create (stream, settings)) {
			w.WriteStartElement ("plist");
			w.WriteAttributeString ("version", "1.0");
			FreezeValue (value, w);
			w.WriteEndElement ();
		}
	}

	static XmlElement FirstElement (XmlNode node)
	{
		// Text, whitespace and comment nodes are skipped.
		foreach (XmlNode n in node.ChildNodes)
			if (n is XmlElement)
				return (XmlElement) n;
		return null;
	}

	static object ThawNode (XmlElement e)
	{
		switch (e.Name) {
		case "array":
			ArrayList list = new ArrayList ();
			foreach (XmlNode n in e.ChildNodes)
				if (n is XmlElement)
					list.Add (ThawNode ((XmlElement) n));
			return list;
		case "dict":
			Hashtable table = new Hashtable ();
			string key = null;
			// key holds the pending key. A second key before any value replaces the first, a value
			// with no key throws, and a duplicate key keeps the later value.
			foreach (XmlNode n in e.ChildNodes) {
				if (!(n is XmlElement))
					continue;
				if (n.Name == "key")
					key = n.InnerText;
				else if (key == null)
					throw new FormatException ("Not a property list: <" + n.Name + "> in a dict has no key");
				else {
					table[key] = ThawNode ((XmlElement) n);
					key = null;
				}
			}
			return ThawSpecial (table);
		case "string":
			return e.InnerText;
		case "integer":
			// Values outside the int range throw OverflowException. Reals come back as float.
			return int.Parse (e.InnerText.Trim (), CultureInfo.InvariantCulture);
		case "real":
			return float.Parse (e.InnerText.Trim (), CultureInfo.InvariantCulture);
		case "true":
			return true;
		case "false":
			return false;
		default:
			throw new FormatException ("Not a property list: unknown tag <" + e.Name + ">");
		}
	}

	static object ThawSpecial (Hashtable t)
	{
		// Reserved keys are checked in this order, so a dict holding any of them never comes back
		// as a Hashtable.
		if (t.Contains ("$null"))
			return null;
		if (t.Contains ("$enum"))
			return Enum.ToObject (FindType ((string) t["$enum"]), (int) t["value"]);
		if (t.Contains ("$class")) {
			// true allows a non-public parameterless constructor. The items array is passed back
			// through SetArrayList.
			IStorable s = (IStorable) Activator.CreateInstance (FindType ((string) t["$class"]), true);
			s.SetArrayList ((ArrayList) t["items"]);
			return s;
		}
		if (t.Contains ("$ref")) {
			string path = (string) t["$ref"];
			GameObject go = GameObject.Find (path);
			if (go == null)
				throw new FormatException ("No scene object at " + path);
			Type type = FindType ((string) t["type"]);
			// For a component type, the first matching component is returned, or null if the
			// object has none.
			return type == typeof (GameObject) ? (object) go : go.GetComponent (type);
		}
		return t;
	}

	static Type FindType (string name)
	{
		foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies ()) {
			// Assembly.GetType takes the FullName form, including + for nested types.
			Type t = a.GetType (name);
			if (t != null)
				return t;
		}
		throw new FormatException ("Unknown type " + name);
	}

	static void FreezeValue (object value, XmlWriter w)
	{
		// A destroyed engine object compares equal to null and is stored as $null.
		if (value == null || (value is UnityEngine.Object && (UnityEngine.Object) value == null)) {
			FreezeSpecial (w, "$null", true);
		} else if (value is string) {
			w.WriteElementString ("string", (string) value);
		} else if (value is bool) {
			w.WriteElementString ((bool) value ? "true" : "false", "");
		} else if (value is Enum) {
			FreezeSpecial (w, "$enum", value.GetType ().FullName, "value", Convert.ToInt32 (value));
		} else if (value is int) {
			w.WriteElementString ("integer", ((int) value).ToString (CultureInfo.InvariantCulture));
		} else if (value is float) {
			// The "R" format round-trips, so thawing gives back the same float. Types not listed
			// here, such as double or long, reach the throw below.
			w.WriteElementString ("real", ((float) value).ToString ("R", CultureInfo.InvariantCulture));
		} else if (value is IStorable) {
			// Tested before the Component branch, so a component that is IStorable is stored by
			// value.
			FreezeSpecial (w, "$class", value.GetType ().FullName, "items", ((IStorable) value).GetArrayList ());
		} else if (value is Component || value is GameObject) {
			FreezeSpecial (w, "$ref", ScenePath (value), "type", value.GetType ().FullName);
		} else if (value is IDictionary) {
			w.WriteStartElement ("dict");
			foreach (DictionaryEntry entry in (IDictionary) value) {
				// Keys are written with ToString, so they thaw as strings: an int key 3 comes back
				// as "3".
				w.WriteElementString ("key", entry.Key.ToString ());
				FreezeValue (entry.Value, w);
			}
			w.WriteEndElement ();
		} else if (value is IEnumerable) {
			w.WriteStartElement ("array");
			foreach (object item in (IEnumerable) value)
				FreezeValue (item, w);
			w.WriteEndElement ();
		} else {
			throw new ArgumentException ("Can't store a " + value.GetType ());
		}
	}

	static void FreezeSpecial (XmlWriter w, params object[] keysAndValues)
	{
		w.WriteStartElement ("dict");
		// Arguments alternate key, value. Values go through FreezeValue, so $null's true becomes a
		// true element.
		for (int i = 0; i < keysAndValues.Length; i += 2) {
			w.WriteElementString ("key", (string) keysAndValues[i]);
			FreezeValue (keysAndValues[i + 1], w);
		}
		w.WriteEndElement ();
	}

	static string ScenePath (object o)
	{
		Transform t = o is GameObject ? ((GameObject) o).transform : ((Component) o).transform;
		string path = "";
		for (; t != null; t = t.parent)
			path = "/" + t.name + path;
		return path;
	}
}
