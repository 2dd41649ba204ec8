/// <summary>
/// Enumerations shared across the program: region owners and names, blend modes, border kinds,
/// layer numbers, image placement, and five-step scales from 0 to 4 whose middle value 2 is the
/// indifferent or neutral point.
/// </summary>
public enum RegionOwner
{
	kIsrael,
	kPalestine,
	kJordan,
	kSyria,
	kEgypt
}

public enum BlendMode
{
	Copy = 0,
	Multiply = 1,
	MultiplyDouble = 2,
	Add = 3,
	AddSmoooth = 4,
	Blend = 5,
	Premul = 6
}

public enum BorderType
{
	wrong = 0,
	inner = 1,
	outer = 2,
	/// <summary>
	/// friendly and contested reuse the values of inner and outer, so a value of 1 or 2 cannot tell
	/// an alias from the name it copies.
	/// </summary>
	friendly = inner,
	contested = outer
}

public enum GOLayer
{
	kGround = 8,
	kBorderLines = 9,
	kGui = 10
}

public enum ImagePosition
{
	imageLeft = 0,
	imageAbove = 1,
	imageOnly = 2,
	textOnly = 3
}

public enum LeftRight
{
	Red = 0,
	Left = 1,
	Centre = 2,
	Right = 3,
	ExtremeRight = 4
}

public enum MilPeace
{
	Pacifist = 0,
	Peaceful = 1,
	DontCare = 2,
	Militant = 3,
	OffensiveMilitant = 4
}

public enum Nationalism
{
	None = 0,
	ABit = 1,
	DontCare = 2,
	More = 3,
	Lots = 4
}

public enum PoliticalLevel
{
	Min = 0,
	Low = 1,
	Neutral = 2,
	High = 3,
	Max = 4
}

public enum RegionName
{
	__uknown__ = 0,
	Jordan = 1,
	Northen = 2,
	Haifa = 3,
	WestBank = 4,
	Central = 5,
	TelAviv = 6,
	Jerusalem = 7,
	Southern = 8,
	GazaStrip = 9,
	Nizzana = 10,
	Negev = 11,
	Egypt = 12
}

public enum ReligiousStanding
{
	ActiveSecular = 0,
	Secular = 1,
	DontCare = 2,
	religious = 3,
	Fanatical = 4
}
