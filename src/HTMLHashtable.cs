using System;
using System.Collections;
using System.Text;

/// <summary>
/// A Hashtable that renders itself as a html table.
/// </summary>
public class HTMLHashtable : Hashtable, IRendersHTML
{
	/// <summary>
	/// Sorts by key, ascending.
	/// </summary>
	public HTMLHashtable() : base()
	{
		sortComparer = new DictEntryComparer(SortMode.kByKey);
	}
	
	public HTMLHashtable( SortMode	mode) : base()
	{
		sortComparer = new DictEntryComparer( mode);
	}
	
	public HTMLHashtable( IComparer	c) : base()
	{
		sortComparer = c;
	}

	/// <value>
	/// The table rendered as html, with details.
	/// </value>
	public string htmlDetailed
	{
		get
		{
			return RenderHTML( true);
		}
	}
	
	/// <value>
	/// The table rendered as html.
	/// </value>
	public string html
	{
		get
		{
			return RenderHTML( false);
		}
	}
	
	private string RenderHTML( bool withDetails)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("<table class=\"deflist\">\n");
		
		DictionaryEntry[] list = new DictionaryEntry[ base.Keys.Count];
		this.CopyTo( list, 0);
		// Array.Sort is not stable, so entries that compare equal may come out in any order.
		Array.Sort(list, sortComparer);
		
		foreach (DictionaryEntry entry in list)
		{
			sb.Append("<tr><th>").Append( entry.Key.ToString()).Append("</th><td>");
			if( entry.Value is IRendersHTML)
			{
				if (withDetails)
				{
					sb.Append( ((IRendersHTML) entry.Value).htmlDetailed);
				} 
				else
				{
					sb.Append( ((IRendersHTML) entry.Value).html);
				}
				
			}
			else
			{
				// A null value gives an empty cell.
				sb.Append( entry.Value);
			}
			sb.Append("</td></tr>");
		}
		sb.Append("</table>");
		return sb.ToString();
	}
	
	/// <summary>
	/// Bit 0 sorts by value instead of key, and bit 1 reverses the order. kByValueReversed = 3 sets
	/// both.
	/// </summary>
	public enum SortMode { kByValueReversed=3, kByKeyReversed=2, kByValue=1, kByKey=0};
	
	public IComparer sortComparer;
	
	private class DictEntryComparer : IComparer
	{	
		private int dir = 1;
		private bool compareKey = true;
		
		public DictEntryComparer( SortMode mode)
		{
			// With mode 2, compareKey is true and dir is -1, so keys sort descending.
			compareKey = (mode & SortMode.kByValue) == 0;
			dir = ((mode & SortMode.kByKeyReversed) != 0) ? -1 : 1;
		}
		
		public int Compare( object a, object b)
		{
			object v1, v2;
			v1 = compareKey 
				? ((DictionaryEntry) a).Key 
				: ((DictionaryEntry) a).Value;
			v2 = compareKey 
				? ((DictionaryEntry) b).Key 
				: ((DictionaryEntry) b).Value;
			// If both sides are IComparable, their CompareTo is used, which can throw for mixed
			// types such as an int against a string. Otherwise their ToString forms are compared,
			// a null as the empty string.
			if( v1 is IComparable && v2 is IComparable)
			{
				return dir * ((IComparable) v1).CompareTo( (IComparable) v2);
			}
			else
			{
				return dir * Convert.ToString( v1).CompareTo( Convert.ToString( v2));
			}
		}
	}
	
}
