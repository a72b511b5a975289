/// <summary>
/// Supplies three optional settings; each getter returns a nullable result that callers must check.
/// </summary>
internal interface ISettingsProvider
{
	irc? GetStyle();

	ColorType? GetLineStyle();

	BitDepth? GetFillStyle();
}
