/// <summary>
/// Looks up the border line for a given pair of sides.
/// </summary>
internal interface IBorderProvider
{
	BorderLine GetBorder(Side first, Side second);
}
