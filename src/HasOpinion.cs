/*
 * A component carrying four opinion settings that can be edited in the inspector; the opinion
 * property wraps them in a new Opinion on each read.
 */
using UnityEngine;

[AddComponentMenu("Strategic/Has Opinion")]
public class HasOpinion : MonoBehaviour, IHasOpinion
{
    public ReligiousStanding religous = ReligiousStanding.DontCare;
    public MilPeace milPeace = MilPeace.DontCare;
    public LeftRight political = LeftRight.Centre;
    public Nationalism nationalism = Nationalism.DontCare;

    public Opinion opinion
    {
        // A fresh Opinion is built on every read, so changing the returned object does not change
        // these fields.
        get { return new Opinion(religous, milPeace, political, nationalism); }
    }
}
