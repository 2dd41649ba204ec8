/// <summary>
/// Exposes an object's Opinion through a read-only property.
/// </summary>
public interface IHasOpinion
{
    Opinion opinion {get;}
}
