/// <summary>Represents the view mode of a button.</summary>
internal enum ButtonState
{
	/// <summary>Normal.</summary>
	Normal,
	/// <summary>Rollover.</summary>
	Rollover,
	/// <summary>MouseDown.</summary>
	Down
}
