/// <summary>Specifies the border style.</summary>
internal enum BorderDashStyle
{
	[FieldName(null, false)]
	Unknown,
	/// <summary>Solid border.</summary>
	[FieldName("S", false)]
	Solid,
	/// <summary>Dashed border.</summary>
	[FieldName("D", false)]
	Dashed,
	/// <summary>Simulated relief border, with the minimum allowable width.</summary>
	[FieldName("B", false)]
	Beveled,
	/// <summary>Simulated engraving border, with the minimum allowable width.</summary>
	[FieldName("I", false)]
	Inset,
	/// <summary>Single line beneath the entire text field.</summary>
	[FieldName("U", false)]
	Underlined
}
