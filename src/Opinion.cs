/*
 * A set of four opinion axes, each an enum whose ordinals are used from 0 to 4. The class can be
 * copied, set directly, turned to and from a four-item ArrayList, and randomized. CalcMatching
 * scores how well two opinions agree.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Opinion : IStorable
{
    public ReligiousStanding religious = ReligiousStanding.DontCare;
    public MilPeace milPeace = MilPeace.DontCare;
    public LeftRight political = LeftRight.Centre;
    public Nationalism nationalism = Nationalism.DontCare;

    public Opinion()
    {
    }

    /// <summary>
    /// A copy constructor: the four enum values are copied, so later changes to either object don't
    /// affect the other.
    /// </summary>
    public Opinion(Opinion other)
    {
        religious = other.religious;
        milPeace = other.milPeace;
        political = other.political;
        nationalism = other.nationalism;
    }

    public Opinion(ReligiousStanding _r, MilPeace _mp, LeftRight _lr, Nationalism _na)
    {
        religious = _r;
        milPeace = _mp;
        political = _lr;
        nationalism = _na;
    }

    public ArrayList GetArrayList()
    {
        // The order of the items is religious, milPeace, political, nationalism, which
        // SetArrayList relies on when it reads them back.
        ArrayList al = new ArrayList();
        al.Add(religious);
        al.Add(milPeace);
        al.Add(political);
        al.Add(nationalism);
        return al;
    }

    public void SetArrayList(ArrayList al)
    {
        // The list needs at least four items in this order, each a boxed value of the matching
        // enum, or the cast throws.
        religious = (ReligiousStanding) al[0];
        milPeace = (MilPeace) al[1];
        political = (LeftRight) al[2];
        nationalism = (Nationalism) al[3];
    }

    public void Randomize()
    {
        // Integer Random.Range excludes its max, so 5 gives all five ordinals 0 to 4.
        religious = (ReligiousStanding) Random.Range(0, 5);
        milPeace = (MilPeace) Random.Range(0, 5);
        political = (LeftRight) Random.Range(0, 5);
        nationalism = (Nationalism) Random.Range(0, 5);
    }

    public float CalcMatching(Opinion other)
    {
        // The table is indexed by this opinion's ordinal as the row and the other opinion's
        // ordinal as the column, and each entry is between -1 and 1. Row 2 is all zeros, so that
        // value on this side never adds or removes anything. The table is not symmetric: ordinals
        // 0 against 1 give 0.75, but 1 against 0 give 0.25.
        float[,] vals = {{1, 0.75f, 0f, -0.75f, -1}, {0.25f, 0.5f, 0f, -0.25f, -0.75f}, {0, 0, 0, 0, 0}, {-0.75f, -0.25f, 0, 0.5f, 0.25f}, {-1, -0.75f, 0f, 0.75f, 1}};
        float res = vals[(int) religious, (int)other.religious] ;
        res += vals[(int) milPeace, (int)other.milPeace] ;
        res += vals[(int) political, (int)other.political] ;
        res += vals[(int) nationalism, (int)other.nationalism] ;
        // The sum of four entries, so the result is between -4 and 4; for example, two opinions
        // with every axis at ordinal 0 score 4. An ordinal outside 0 to 4 throws
        // IndexOutOfRangeException.
        return res ;
    }
}
