/*
The Turn class handles running through a turn - it will run through all cities in the world to
update things like population, food storage, etc.
*/

using UnityEngine;

class Turn {
    const int eventFrequency = 5; // Events every five turns
    public static int turnNumber = 0;
    /// <summary>
    /// Each region assigns its people first, and commuters are distributed only after all regions
    /// are done.
    /// </summary>
    static void AssignPeople() {
        Object[] allInternalRegions = Object.FindObjectsOfType (typeof(InternalRegion));

        foreach (InternalRegion region in allInternalRegions) {
            region.AssignPeople ();
        }
        DistributeCommuters ();
    }
    
    static void DistributeCommuters() {
    }

    static void CollectTaxes() {
        int allTaxes = 0;
        foreach (InternalRegion region in Object.FindObjectsOfType (typeof(InternalRegion))) {
            allTaxes += region.CalcIncome();
        }
    }

    static void PayUpkeep() {
        int allUpkeep = 0;
        foreach(InternalRegion region in Object.FindObjectsOfType (typeof(InternalRegion)) ) {
            allUpkeep += region.totalUpkeep;
        }
    }
    
    static void BuildConstruction() {
    }

    static void UpdateGFX() {
        foreach (InternalRegion region in Object.FindObjectsOfType (typeof(InternalRegion))) {
            region.UpdateGFX ();
        }
        MapManager.instance.RefreshSidebar ();
    }

    static void PerformEvents() {
        EventMgr.get.PerformEvents ();
        PopUpSheetRenderer.instance.RenderEventSheet ();
    }
    
    /// <summary>
    /// The order of steps matters. People are assigned before taxes and again after the population
    /// and political updates, and graphics refresh last so the sidebar shows the results.
    /// </summary>
    public static void DoTurn() {
        turnNumber++;
        // turnNumber is incremented first, so events fire on turns 4, 9, 14 and so on. The sheet
        // is rendered here but only shown at the end, after UpdateGFX.
        if (turnNumber % eventFrequency == eventFrequency - 1) {
            PerformEvents();
        }
        AssignPeople();
        CollectTaxes();
        BuildConstruction();
        Population.instance.Turn();
        PoliticalSettings.instance.Turn();
        AssignPeople();
        PoliticalSettings.instance.Turn();
        UpdateGFX ();
        if (turnNumber % eventFrequency == eventFrequency - 1) {
            PopUpSheetRenderer.instance.ShowEventSheet();
        }
    }
}
