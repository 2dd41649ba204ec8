/// <summary>
/// Supplies a short and a detailed HTML text for an object.
/// </summary>
public interface IRendersHTML
{
	string html {get;}
    string htmlDetailed{get;}
}
