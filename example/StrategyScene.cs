/*
 * Builds the strategy scene in code: objects, components and the references between them. Make,
 * Mat, Box and Panel create objects that register with the scene as they are made. CellCentre
 * places each region number on a 4 by 3 grid. Build runs in a fixed order: materials, cameras,
 * landscape, GUI panels, map logic, factions, managers, sheets, faction list and buttons. Later
 * steps hold references to earlier objects (byNumber, the shared materials and templates) or find
 * them by path, so that order must be kept. The names r_N and b_A_B appear under both landscape
 * and MapRelations, so only the root of a path tells them apart.
 */
using System;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The strategy game's scene, as a scene file would hold it: the map of regions with their
	/// meshes, roads, borders and cities, the managers with their assets, the sheets, the factions
	/// and the two cameras.
	/// </summary>
	public static class StrategyScene
	{
		/// <summary>
		/// Region numbers run from 1 to this count. Arrays indexed by region number leave index 0
		/// unused.
		/// </summary>
		public const int kRegionCount = 12;
		// Region number to map cell (column, row) and owner; 4 columns by 3 rows.
		static readonly int[,] kCells = { { 0, 0 }, { 3, 0 }, { 1, 0 }, { 0, 1 }, { 2, 0 }, { 1, 1 }, { 0, 2 }, { 2, 1 }, { 1, 2 }, { 3, 1 }, { 2, 2 }, { 3, 2 }, { 0, 0 } };
		/// <summary>
		/// Each pair is two region numbers that share a border. Both the border meshes and the
		/// MapBorder objects are built from this list, so their names b_A_B match.
		/// </summary>
		static readonly int[][] kBorders = { new[] { 2, 3 }, new[] { 2, 4 }, new[] { 3, 5 }, new[] { 4, 5 }, new[] { 4, 7 }, new[] { 4, 1 }, new[] { 5, 6 }, new[] { 5, 7 }, new[] { 6, 8 }, new[] { 7, 8 }, new[] { 7, 9 }, new[] { 8, 10 }, new[] { 9, 10 }, new[] { 10, 11 }, new[] { 9, 11 }, new[] { 2, 12 }, new[] { 3, 12 } };
		/// <summary>
		/// Index order matches the parallel trait arrays in Build. Index 0 gets the info page,
		/// indices 0 and 1 get a starting player standing, and index 4 gets the Palestine
		/// alignment.
		/// </summary>
		static readonly string[] kFactions = { "Labour", "Likud", "Shas", "Meretz", "Balad" };

		public static GameObject Make(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name);
			// The parent is set before components are added, in the order given.
			if (parent != null) go.transform.parent = parent;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static Material Mat(string name, Color color)
		{
			// A minimal shader source. The name and colour are what tell the materials apart.
			Material m = new Material("Shader \"Diffuse\" { SubShader { Pass { } } }");
			m.name = name;
			m.color = color;
			return m;
		}

		/// <summary>An object with a box collider and a renderer, scaled to the size given.</summary>
		public static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, Material material)
		{
			GameObject go = Make(name, parent, typeof(MeshRenderer), typeof(BoxCollider));
			go.transform.position = position;
			// The scale, not a collider size, sets the box's extent.
			go.transform.localScale = size;
			go.renderer.sharedMaterial = material;
			return go;
		}

		/// <summary>A GUITexture over part of the screen (fractions), showing an HTML page when html is true.</summary>
		public static GUITexture Panel(string name, Transform parent, float x, float y, float w, float h, bool html)
		{
			GameObject go = Make(name, parent, typeof(GUITexture));
			// Arguments are screen fractions for the lower-left corner and size. The transform
			// holds the centre, so x 0.7 with width 0.3 gives 0.85.
			go.transform.position = new Vector3(x + w / 2, y + h / 2, 0);
			go.transform.localScale = new Vector3(w, h, 1);
			GUITexture gt = (GUITexture)go.GetComponent(typeof(GUITexture));
			gt.texture = html ? new HTMLTexture() : new Texture();
			// The texture takes the object's name.
			gt.texture.name = name;
			return gt;
		}

		public static Vector3 CellCentre(int region)
		{
			// Columns are 18 units apart from x -43, and rows 24 apart going down z from 24.
			// Region 5 has cell (1, 1), so its centre is (-25, 0, 0).
			return new Vector3(-43 + kCells[region, 0] * 18, 0, 24 - kCells[region, 1] * 24);
		}

		public static RegionOwner OwnerOf(RegionName n)
		{
			// Jordan and Egypt own themselves, the West Bank and Gaza Strip belong to Palestine,
			// and every other region to Israel.
			switch (n)
			{
				case RegionName.Jordan: return RegionOwner.kJordan;
				case RegionName.Egypt: return RegionOwner.kEgypt;
				case RegionName.WestBank: case RegionName.GazaStrip: return RegionOwner.kPalestine;
				default: return RegionOwner.kIsrael;
			}
		}

		public static void Build()
		{
			// These materials are shared by every object that uses them, not copied.
			Material strategic = Mat("regionStrategic", new Color(0.4f, 0.6f, 0.3f, 1)), selectedMat = Mat("regionSelected", new Color(0.9f, 0.8f, 0.2f, 1));
			Material dirt = Mat("dirtRoad", new Color(0.5f, 0.35f, 0.2f, 1)), asphalt = Mat("asphaltRoad", new Color(0.2f, 0.2f, 0.2f, 1));
			// Every border mesh starts with index 0. MapManager receives the whole array.
			Material[] borderMats = { Mat("borderWrong", new Color(1, 0, 0, 1)), Mat("borderFriendly", new Color(0, 0, 1, 1)), Mat("borderContested", new Color(1, 0.5f, 0, 1)) };

			// Cameras: the map camera looks down on the map; the GUI camera, on the GUI layer, looks at the faction list.
			GameObject mapCam = Make("MapCamera", null, typeof(Camera));
			// The MainCamera tag makes this the Camera.main that Host.CameraFor falls back to.
			mapCam.tag = "MainCamera";
			mapCam.transform.position = new Vector3(0, 100, 0);
			// A 90 degree turn about x makes the camera look straight down from 100 units up.
			// Orthographic size 40 shows 40 units either side of centre vertically.
			mapCam.transform.rotation = Quaternion.Euler(90, 0, 0);
			((Camera)mapCam.GetComponent(typeof(Camera))).orthographicSize = 40;
			GameObject guiCam = Make("GUICamera", null, typeof(Camera));
			// On the GUI layer, so Host.CameraFor projects GUI-layer objects, like the faction
			// items, through this camera. Its far-off x keeps it clear of the map.
			guiCam.layer = (int)GOLayer.kGui;
			guiCam.transform.position = new Vector3(1000, 0, -10);
			Camera gc = (Camera)guiCam.GetComponent(typeof(Camera));
			gc.orthographicSize = 1;
			// Depth 1 renders after the map camera.
			gc.depth = 1;

			// The landscape: region meshes, roads and border meshes.
			Transform landscape = Make("landscape", null).transform;
			Transform meshes = Make("Regions", landscape).transform, roads = Make("Roads", landscape).transform, borderMeshes = Make("Borders", landscape).transform;
			for (int n = 1; n <= kRegionCount; n++)
			{
				Vector3 c = CellCentre(n);
				Box("r_" + n, meshes, c, new Vector3(16, 1, 20), strategic);
				// Jordan and Egypt get a region box but no roads. They get no city below either.
				if (n == (int)RegionName.Jordan || n == (int)RegionName.Egypt) continue;
				// Regions divisible by 3 get two roads, others three.
				int roadCount = n % 3 == 0 ? 2 : 3;
				for (int r = 1; r <= roadCount; r++)
				{
					GameObject road = Make("r_" + n + "_" + r, roads, typeof(MeshRenderer));
					// Road r sits at x offset -6 + 4r: -2, 2, 6. Roads are raised 0.6 and border
					// meshes 0.7, so they stack above the region boxes.
					road.transform.position = c + new Vector3(-6 + 4 * r, 0.6f, 0);
					road.renderer.sharedMaterial = dirt;
				}
			}
			foreach (int[] b in kBorders)
			{
				GameObject mesh = Make("b_" + b[0] + "_" + b[1], borderMeshes, typeof(MeshRenderer));
				// Halfway between the two cells. b_2_3 joins cells (1, 0) and (0, 1), so it sits
				// at (-34, 0.7, 12).
				mesh.transform.position = (CellCentre(b[0]) + CellCentre(b[1])) * 0.5f + new Vector3(0, 0.7f, 0);
				mesh.renderer.sharedMaterial = borderMats[0];
			}

			// GUI: the sidebar with the postcard, the status window, the faction card and the End Turn button.
			Transform guiRoot = Make("GUI", null).transform;
			GUITexture sidebar = Panel("Sidebar", guiRoot, 0.7f, 0, 0.3f, 1, true);
			GameObject postcard = Make("Postcard", guiRoot, typeof(MeshRenderer));
			postcard.renderer.sharedMaterial = Mat("postcard", Color.white);
			// The status window and faction card share the same x range. The status window is
			// above, from 0.7 to 0.95 in y; the card spans 0.3 to 0.7.
			GUITexture status = Panel("StatusWindow", guiRoot, 0.25f, 0.7f, 0.4f, 0.25f, true);
			GUITexture card = Panel("FactionCard", guiRoot, 0.25f, 0.3f, 0.4f, 0.4f, true);

			// The map's logic: cities, regions and borders.
			Transform relations = Make("MapRelations", null).transform;
			Transform cities = Make("Cities", relations).transform;
			for (int n = 1; n <= kRegionCount; n++)
			{
				if (n == (int)RegionName.Jordan || n == (int)RegionName.Egypt) continue;
				GameObject city = Make("r_" + n, cities, typeof(ParticleEmitter), typeof(ParticleRenderer), typeof(HouseBillboarder), typeof(RegionHouses));
				city.transform.position = CellCentre(n) + new Vector3(0, 1, 0);
				ParticleEmitter pe = city.particleEmitter;
				pe.minSize = pe.maxSize = 1; pe.minEnergy = pe.maxEnergy = 16;
				((ParticleRenderer)city.GetComponent(typeof(ParticleRenderer))).uvAnimationYTile = 4;
				HouseBillboarder hb = (HouseBillboarder)city.GetComponent(typeof(HouseBillboarder));
				hb.types = new int[40];
				hb.positions = new Vector3[40];
				// Forty houses on an 8 by 5 grid: x from -4 to 3, z from -2 to 2. All types are
				// left at 0.
				for (int i = 0; i < 40; i++) hb.positions[i] = new Vector3(i % 8 - 4, 0, i / 8 - 2);
			}
			Transform regions = Make("Regions", relations).transform;
			// Sized kRegionCount + 1 so a region number indexes it directly.
			MapRegion[] byNumber = new MapRegion[kRegionCount + 1];
			for (int n = 1; n <= kRegionCount; n++)
			{
				bool foreign = n == (int)RegionName.Jordan || n == (int)RegionName.Egypt;
				// Foreign regions get a plain MapRegion. The rest get InternalRegion, which the
				// cast below reads through as a MapRegion and which takes the road materials.
				GameObject go = Make("r_" + n, regions, foreign ? typeof(MapRegion) : typeof(InternalRegion));
				MapRegion region = (MapRegion)go.GetComponent(typeof(MapRegion));
				region.m_owner = OwnerOf((RegionName)n);
				InternalRegion ir = region as InternalRegion;
				if (ir != null) { ir.dirtRoadMat = dirt; ir.asphaltRoadMat = asphalt; }
				byNumber[n] = region;
			}
			// Only the West Bank region can swap owner on a click, with Israel as the other owner.
			SwapOwnerOnClick swap = (SwapOwnerOnClick)byNumber[(int)RegionName.WestBank].gameObject.AddComponent(typeof(SwapOwnerOnClick));
			swap.otherOwner = RegionOwner.kIsrael;
			Transform borders = Make("Borders", relations).transform;
			foreach (int[] b in kBorders)
			{
				MapBorder border = (MapBorder)Make("b_" + b[0] + "_" + b[1], borders, typeof(MapBorder)).GetComponent(typeof(MapBorder));
				// The border's sides come from byNumber, so this loop must run after the regions
				// exist.
				border.oneSide = byNumber[b[0]];
				border.otherSide = byNumber[b[1]];
			}

			// Factions, each with a Subvert action, and the distant countries.
			Transform factions = Make("Factions", null).transform;
			// Each of these four arrays holds one trait for each faction, in kFactions order.
			ReligiousStanding[] rel = { ReligiousStanding.Secular, ReligiousStanding.DontCare, ReligiousStanding.religious, ReligiousStanding.ActiveSecular, ReligiousStanding.DontCare };
			MilPeace[] mil = { MilPeace.Peaceful, MilPeace.Militant, MilPeace.DontCare, MilPeace.Pacifist, MilPeace.Peaceful };
			LeftRight[] pol = { LeftRight.Left, LeftRight.Right, LeftRight.Right, LeftRight.Red, LeftRight.Left };
			Nationalism[] nat = { Nationalism.ABit, Nationalism.More, Nationalism.More, Nationalism.None, Nationalism.None };
			for (int i = 0; i < kFactions.Length; i++)
			{
				GameObject go = Make(kFactions[i], factions, typeof(InternalFaction));
				InternalFaction f = (InternalFaction)go.GetComponent(typeof(InternalFaction));
				f.factionName = kFactions[i];
				f.religous = rel[i]; f.milPeace = mil[i]; f.political = pol[i]; f.nationalism = nat[i];
				// The first two factions start at 0.5 standing, the others at 0.
				f.playerStanding = i < 2 ? 0.5f : 0;
				f.baseAlign = i == 4 ? InternalFaction.BaseAlignment.Palestine : InternalFaction.BaseAlignment.Israel;
				f.icon = new Texture();
				f.icon.name = kFactions[i] + " icon";
				if (i == 0) f.factionInfoText = Script.Load("Factions/labour.html");
				// Every faction gets a Subvert child. The ExecuteSubvert button later finds
				// /Factions/Labour/Subvert by path, so this must exist first.
				Subvert action = (Subvert)Make("Subvert", go.transform, typeof(Subvert)).GetComponent(typeof(Subvert));
				action.humanName = "Subvert";
			}
			Transform countries = Make("Countries", null).transform;
			foreach (string name in new[] { "USA", "Europe" })
			{
				// Each distant country carries a TextMesh beside its DistantCountry component.
				DistantCountry dc = (DistantCountry)Make(name, countries, typeof(TextMesh), typeof(DistantCountry)).GetComponent(typeof(DistantCountry));
				dc.factionName = name;
			}

			// The managers.
			GameObject game = Make("Game", null, typeof(MapManager), typeof(MapClicker), typeof(Population), typeof(PoliticalSettings), typeof(FiscalSettings), typeof(ActionMgr), typeof(FactionCardMgr));
			Population population = (Population)game.GetComponent(typeof(Population));
			// Traits are given in the order religious, military/peace, political, nationalism,
			// matching the faction arrays.
			Ethnic(population.ashkenaziModern, ReligiousStanding.Secular, MilPeace.Peaceful, LeftRight.Left, Nationalism.ABit);
			Ethnic(population.ashkenaziOrthodox, ReligiousStanding.religious, MilPeace.DontCare, LeftRight.Right, Nationalism.More);
			Ethnic(population.sephardicModern, ReligiousStanding.DontCare, MilPeace.Militant, LeftRight.Right, Nationalism.More);
			Ethnic(population.sephardicOrthodox, ReligiousStanding.Fanatical, MilPeace.Militant, LeftRight.Right, Nationalism.Lots);
			Ethnic(population.israeliArab, ReligiousStanding.DontCare, MilPeace.Peaceful, LeftRight.Left, Nationalism.None);
			Ethnic(population.palArab, ReligiousStanding.religious, MilPeace.OffensiveMilitant, LeftRight.Left, Nationalism.None);
			MapManager mm = (MapManager)game.GetComponent(typeof(MapManager));
			mm.borderMaterials = borderMats;
			mm.m_regionStrategicMat = strategic;
			mm.regionSelectedMat = selectedMat;
			mm.postcard = postcard.renderer;
			mm.sidebar = sidebar;
			// Header and footer are loaded once and handed to MapManager, ActionMgr and
			// FactionCardMgr.
			mm.htmlHeader = Script.Load("HTML/header.html");
			mm.htmlFooter = Script.Load("HTML/footer.html");
			mm.m_RegionInfo = Script.Load("regions.plist");
			((MapClicker)game.GetComponent(typeof(MapClicker))).mapCamera = (Camera)mapCam.GetComponent(typeof(Camera));
			ActionMgr am = (ActionMgr)game.GetComponent(typeof(ActionMgr));
			am.statusWindow = status; am.htmlHeader = mm.htmlHeader; am.htmlFooter = mm.htmlFooter;
			FactionCardMgr fcm = (FactionCardMgr)game.GetComponent(typeof(FactionCardMgr));
			fcm.card = card; fcm.htmlHeader = mm.htmlHeader; fcm.htmlFooter = mm.htmlFooter;

			GameObject events = Make("Events", null, typeof(EventMgr));
			Make("Terrorism", events.transform, typeof(TerrorismEvent));
			Script stories = Script.Load("events.plist");
			// The three filler events share the one loaded events.plist.
			for (int i = 1; i <= 3; i++)
				((FillerEvent)Make("Filler" + i, events.transform, typeof(FillerEvent)).GetComponent(typeof(FillerEvent))).m_Events = stories;

			// The pop-up sheets: the renderer with its option sheet and five child sheets.
			GameObject sheets = Make("Sheets", null, typeof(PopUpSheetRenderer), typeof(OptionSheet));
			PopUpSheetRenderer psr = (PopUpSheetRenderer)sheets.GetComponent(typeof(PopUpSheetRenderer));
			psr.eventTemplate = Script.Load("HTML/event.html");
			psr.optionTemplate = Script.Load("HTML/option.html");
			psr.subTemplate = Script.Load("HTML/sub.html");
			psr.fiscalTemplate = Script.Load("HTML/fiscal.html");
			((OptionSheet)sheets.GetComponent(typeof(OptionSheet))).sheetSource = Script.Load("politics.xml");
			foreach (string name in new[] { "EventSheet", "OptionSheet", "FiscalSheet", "OptionSubSheet" })
				Panel(name, sheets.transform, 0.1f, 0.1f, 0.55f, 0.8f, true).enabled = false;
			Panel("Modalizer", sheets.transform, 0, 0, 1, 1, false).enabled = false;

			// The friendly faction list under the GUI camera, with its two prefabs.
			GameObject list = Make("FactionList", guiCam.transform, typeof(FriendlyFactionList));
			// Placed relative to the GUI camera. With the camera at (1000, 0, -10) and no rotation
			// or scale, the list sits at world (998.8, -0.85, 0).
			list.transform.localPosition = new Vector3(-1.2f, -0.85f, 10);
			FriendlyFactionList ffl = (FriendlyFactionList)list.GetComponent(typeof(FriendlyFactionList));
			ffl.friendly = FactionItemPrefab("FriendlyItem", new Color(0.5f, 1, 0, 1));
			// The two item prefabs differ only in name and bar colour.
			ffl.maybe = FactionItemPrefab("MaybeItem", new Color(1, 1, 0, 1));

			// A button that runs the first faction's action, as ExecuteAction does.
			GameObject execute = Make("ExecuteSubvert", guiRoot, typeof(GUIText), typeof(ExecuteAction));
			// A GUIText position is in screen fractions, so the button sits near the bottom right,
			// just above End Turn at 0.02.
			execute.transform.position = new Vector3(0.72f, 0.06f, 1);
			((ExecuteAction)execute.GetComponent(typeof(ExecuteAction))).action = (FactionAction)GameObject.Find("/Factions/Labour/Subvert").GetComponent(typeof(FactionAction));

			// A click on End Turn ends the turn; it starts last, so its turn at start runs once all else has started.
			GameObject endTurn = Make("EndTurn", guiRoot, typeof(GUIText), typeof(EndTurn));
			endTurn.transform.position = new Vector3(0.72f, 0.02f, 1);
			endTurn.guiText.text = "End Turn";
		}

		static void Ethnic(Population.EthnicSettings e, ReligiousStanding r, MilPeace m, LeftRight p, Nationalism n)
		{
			// Sets the four traits of the settings object passed in; nothing is returned.
			e.religious = r; e.milPeace = m; e.political = p; e.nationalism = n;
		}

		static GameObject FactionItemPrefab(string name, Color barColor)
		{
			GameObject item = Make(name, null, typeof(BoxCollider), typeof(FriendlyFactionItem));
			// The root is on the GUI layer, so its collider projects through the GUI camera.
			item.layer = (int)GOLayer.kGui;
			((BoxCollider)item.collider).size = new Vector3(0.14f, 0.14f, 0.1f);
			FriendlyFactionItem ffi = (FriendlyFactionItem)item.GetComponent(typeof(FriendlyFactionItem));
			ffi.icon = Make("Icon", item.transform, typeof(MeshRenderer)).renderer;
			ffi.icon.sharedMaterial = Mat("icon", Color.white);
			ffi.bar = Make("Bar", item.transform, typeof(MeshRenderer)).renderer;
			ffi.bar.sharedMaterial = Mat("bar", barColor);
			// The item's parts are children (Icon and Bar renderers, a Name TextMesh), wired into
			// FriendlyFactionItem before the item is made a prefab.
			ffi.factionName = (TextMesh)Make("Name", item.transform, typeof(TextMesh)).GetComponent(typeof(TextMesh));
			Scene.MakePrefab(item);
			return item;
		}
	}
}
