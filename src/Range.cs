/*
 * A serializable pair of integer bounds that defaults to 0 and 1; TerrorismEvent uses it with
 * integer Random.Range, which excludes max.
 */
using System;

[Serializable]
public class Range {
	public int min = 0;
	public int max = 1;
	public Range() {}
	public Range(int iMin, int iMax) {
		min = iMin; max = iMax;
	}
}
