/// <summary>
/// Specifies a standard font.
/// </summary>
internal enum FontFace2 {

	// TimesNewRoman.
	TimesNewRoman = 1,
	/// <summary>
	/// Bold, italic and bold-italic members carry a FieldName joining family and style with a
	/// comma, while each plain family member has none. Counting from 1, this member is 2.
	/// </summary>
	[FieldName("TimesNewRoman,Bold", false)]
	TimesNewRomanBold,
	[FieldName("TimesNewRoman,Italic", false)]
	TimesNewRomanItalic,
	[FieldName("TimesNewRoman,BoldItalic", false)]
	TimesNewRomanBoldItalic,

	// Arial.
	Arial,
	[FieldName("Arial,Bold", false)]
	ArialBold,
	[FieldName("Arial,Italic", false)]
	ArialItalic,
	[FieldName("Arial,BoldItalic", false)]
	ArialBoldItalic,

	// CourierNew.
	CourierNew,
	/// <summary>
	/// Each family takes four values, so CourierNew is 9.
	/// </summary>
	[FieldName("CourierNew,Bold", false)]
	CourierNewBold,
	[FieldName("CourierNew,Italic", false)]
	CourierNewItalic,
	[FieldName("CourierNew,BoldItalic", false)]
	CourierNewBoldItalic
}
