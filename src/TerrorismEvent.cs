/*
 * An event that scores by the unemployment rate and targets a region chosen at random. Regions
 * with higher unemployment are more likely to be picked. CalcScore must run before headline, html
 * or Perform, because it sets the region and city they use. Perform kills a random number of
 * people in that region.
 */
using System;
using UnityEngine;
using System.Collections;

[AddComponentMenu("Strategic/Events/Terrorism")]
public class TerrorismEvent : _Event
{
	public override string headline {
		get {
			// Argument {1} is the link to the region and {0} is the city, so the text reads, for
			// example, "Terrorist Attack In X" with a link to the region.
			return string.Format("<a href=\"{1}\">Terrorist Attack In {0}</a>", city, PopUpSheetRenderer.instance.URLForMessage("HideAndSelectRegion", region.name));
		}
	}
	
	public override string html {
		get { return headline; }
	}
	
	private InternalRegion region;
	private string city;
    public float scoreFactor = 100;
    
    public Range deadliness = new Range(10,20);
	
	public override void CalcScore() {
        ArrayList unemployed = Population.instance.GetPeopleByJob(Person.Job.kUnemployed);
        int n = Population.instance.size;
        // An empty population is counted as 1 so the division below can't divide by zero.
        if(n < 1) n = 1;
        // For example, 30 unemployed out of 200 with scoreFactor 100 gives a score of 15.
        score = (((float)unemployed.Count)/n) * this.scoreFactor;
        
        // too lazy to do this properly, but this has the right probabilities
        var regions = (InternalRegion[])FindObjectsOfType(typeof(InternalRegion));
        // After this sort, regions are in rising order of unemployment rate, so the last one has
        // the highest rate.
        Array.Sort(regions, new RegionSorter());
        var maxDice = (int)Math.Pow(2, regions.Length);
        // This computes floor(log2(r + 1)) for a uniform r from 0 to 2^L - 1, so each index is
        // about twice as likely as the one before it. For example, with 3 regions, r runs from 0
        // to 7: r = 0 gives index 0, r = 1 or 2 gives index 1, and r = 3 to 7 give index 2 (the
        // top value by rounding or by the clamp), which is 1, 2 and 5 out of 8.
        var randFactor = (int)(Math.Log(UnityEngine.Random.Range(0, maxDice) + 1) / Math.Log(2));
        if(randFactor < 0)
        	randFactor = 0;
        else if(randFactor >= regions.Length)
        	randFactor = regions.Length - 1;
        region =  regions[randFactor];
        
        // The city is picked uniformly from the chosen region's cities.
        city = region.cities[UnityEngine.Random.Range(0, region.cities.Length)];
	}
	
	public override void Perform() {
		// Integer Random.Range excludes max, so the default Range(10, 20) kills 10 to 19 people.
		Debug.Log(Population.instance.KillPeopleInRegion(region, UnityEngine.Random.Range(deadliness.min, deadliness.max)));
	}
	
	class RegionSorter : IComparer {
		/// <summary>
		/// Compares regions by their share of unemployed people out of farmers, industry, service
		/// and unemployed together.
		/// </summary>
		public int Compare(System.Object a, System.Object b) {
			InternalRegion ra = (InternalRegion)a;
			InternalRegion rb = (InternalRegion)b;
			
			var ca = ra.farmers + ra.industry + ra.service + ra.unemployed;
			var cb = rb.farmers + rb.industry + rb.service + rb.unemployed;
			// Regions without people sort before populated ones, and equal to each other.
			if(ca == 0) return cb == 0 ? 0 : -1;
			if(cb == 0) return 1;
			
			return (((float)ra.unemployed)/ca).CompareTo(((float)rb.unemployed)/cb);
		}
	}
}
