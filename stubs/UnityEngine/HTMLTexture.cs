// Stand-in of the HTML-texture plug-in: an HTMLTexture keeps its html and url and draws nothing.
// Following a link routes the scripts' own URLs (built with URLForMessage) as the plug-in did:
//   unity:Message@/path?param  sends Message(param) to the object at /path
//   unity:Message@/path        sends Message()
//   unity:/path?param          sends OnURLLoad(param)
// Any other URL is just loaded.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class HTMLTexture : Texture
	{
		public string html = "";
		public string url = "";

		static readonly Regex s_Link = new Regex("<a\\s[^>]*href=\"(?<href>[^\"]*)\"[^>]*>(?<text>.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		static readonly Regex s_Tag = new Regex("<[^>]*>");

		/// <summary>The links of the page: href and anchor text without its tags.</summary>
		public List<KeyValuePair<string, string>> links
		{
			get
			{
				List<KeyValuePair<string, string>> l = new List<KeyValuePair<string, string>>();
				foreach (Match m in s_Link.Matches(html ?? ""))
					l.Add(new KeyValuePair<string, string>(System.Net.WebUtility.HtmlDecode(m.Groups["href"].Value), s_Tag.Replace(m.Groups["text"].Value, "").Trim()));
				return l;
			}
		}

		/// <summary>What a click on a link does.</summary>
		public void FollowLink(string link)
		{
			Match m = Regex.Match(link, "^unity:(?:(?<message>[^@/?]+)@)?(?<path>/[^?]*)(?:\\?(?<param>.*))?$");
			if (!m.Success)
			{
				url = link;
				return;
			}
			string path = "";
			foreach (string part in m.Groups["path"].Value.Split('/'))
				if (part != "") path += "/" + WWW.UnEscapeURL(part);
			GameObject target = GameObject.Find(path);
			if (target == null)
			{
				Debug.LogError("No object at " + path + " for " + link);
				return;
			}
			string message = m.Groups["message"].Success ? m.Groups["message"].Value : "OnURLLoad";
			if (m.Groups["param"].Success) target.SendMessage(message, m.Groups["param"].Value);
			else target.SendMessage(message);
		}
	}
}
