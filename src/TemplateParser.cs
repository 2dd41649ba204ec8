/*
 * Compiles a template string once into a list of literal and placeholder segments, then renders it
 * any number of times by looking each placeholder up in a hashtable and joining the results.
 * Placeholders in braces render an IRendersHTML value through htmlDetailed, bare ones through
 * html. Unknown names fall back to the static internal keys and then to their own placeholder
 * text. The static Run overloads parse and render in a single call.
 */
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class TemplateParser{
	
	/// <summary>
	/// Alternatives are tried in order at the current position only (\G): "${name}", then "$name",
	/// then literal text up to the next "$" or "\$", or a "$" not followed by "{" or a word
	/// character, then the escape "\$", which gives a plain "$".
	/// </summary>
	private static Regex megaRegex = new Regex(@"\G(\${\s*(?<param>[^}]*?)\s*}|\$\s*(?<param2>\w+)|(?<value>(?:[^\$\\]|\\(?!\$))+|\$(?!\s*[{\w]))|(?<escape>\\\$))",RegexOptions.Compiled|RegexOptions.ExplicitCapture|RegexOptions.IgnoreCase);
	
	private ArrayList template;
	private static Hashtable internalKeys;
	
	private interface TPKeyValue{
		object this[Hashtable h]{
			get;
		}
	}
	
	private class TPKey:TPKeyValue{
		private string key;
		public TPKey(string s){
			this.key = s;
		}
		
		public object this[Hashtable h]{
			get{
				object o = h[key];
				if(o != null){
					if(o is IRendersHTML){
						return ((IRendersHTML)o).htmlDetailed;
					}else{
						return o;
					}
				}else{
					if(internalKeys[key] != null){
						return internalKeys[key];
					}else{
						return "${"+key+"}";
					}
				}
			}
		}//accessor
	}
	
	private class TPKey2:TPKeyValue{
		private string key;
		public TPKey2(string s){
			this.key = s;
		}
		
		public object this[Hashtable h]{
			get{
				object o = h[key];
				if(o != null){
					if(o is IRendersHTML){
						return ((IRendersHTML)o).html;
					}else{
						return o;
					}
				}else{
					if(internalKeys[key] != null){
						return internalKeys[key];
					}else{
						// Whitespace after the $ in the source is not kept in this fallback.
						return "$"+key;
					}
				}
			}
		}//accessor
	}
	
	private class TPValue:TPKeyValue{
		private object value;
		public TPValue(object s){
			this.value = s;
		}
		
		public object this[Hashtable h]{
			get{
				return value;
			}
		}//accessor
	}
	
	public TemplateParser(object source){
		string sourceString = source.ToString();
		int i = 0;
		
		// Static and rebuilt by each constructor, so every parser shares the table made last.
		internalKeys = new Hashtable();
		internalKeys["HTMLBASE"] = string.Format("file://{0}/HTML/", Application.dataPath);
		
		template = new ArrayList();
		
		Match m = megaRegex.Match(sourceString,i);
        while (m.Success) {
			// Matching resumes where the last match ended. The first position that no alternative
			// fits ends parsing and drops the rest of the source, such as a ${ with no closing
			// brace.
			i += m.Length;
        	if(m.Groups["param"].Success){
	        	// For "Hi ${ user }!" the segments are "Hi ", key user with its spaces trimmed,
	        	// and "!".
	        	template.Add(new TPKey(m.Groups["param"].Value));
			}else if(m.Groups["param2"].Success){
				template.Add(new TPKey2(m.Groups["param2"].Value));
			}else if(m.Groups["value"].Success){
				template.Add(new TPValue(m.Groups["value"].Value));
			}else if(m.Groups["escape"].Success){
				template.Add(new TPValue("$"));
			}
			m = megaRegex.Match(sourceString,i);
		}
	}
	
	public string Run(Hashtable h){
		StringBuilder res = new StringBuilder();
		foreach(TPKeyValue e in template){
			res.Append(e[h]);
		}
		return res.ToString();
	}
	
	public string Run(){
		return Run(new Hashtable());
	}
	
	public static string Run(object s){
		TemplateParser t = new TemplateParser(s);
		return t.Run(new Hashtable());
	}
	
	public static string Run(object s, Hashtable h){
		TemplateParser t = new TemplateParser(s);
		return t.Run(h);
	}
	
}
