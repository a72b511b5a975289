/// <summary>
/// Tab stop alignment: Left is the default, followed by Center, Right and Decimal.
/// </summary>
internal enum TabAlignment
{
	Left = 0,
	Center = 1,
	Right = 2,
	Decimal = 3,
}
