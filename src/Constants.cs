/// <summary>
/// Empty class with no fields or methods; it defines no constants.
/// </summary>
class Constants
{
}
