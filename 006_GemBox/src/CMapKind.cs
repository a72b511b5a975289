/*
 * Identifies character maps; each member except Unknown carries an external name and the location
 * of its mapping data.
 */
#pragma warning disable 47
internal enum CMapKind
{
	/// <summary>
	/// Unknown has a null field name and no resource mapping, and as zero it is the default value.
	/// </summary>
	[FieldName(null, false)]
	Unknown,
	/// <summary>
	/// Each mapped member pairs its external name with a zip resource and a path inside it; all
	/// four mapped members point into the same archive.
	/// </summary>
	[FieldName("Adobe-GB1-UCS2", false)]
	[ResourceMapping("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-GB1-UCS2")]
	Adobe_GB1_UCS2,
	[FieldName("Adobe-CNS1-UCS2", false)]
	[ResourceMapping("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-CNS1-UCS2")]
	Adobe_CNS1_UCS2,
	[FieldName("Adobe-Japan1-UCS2", false)]
	[ResourceMapping("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Japan1-UCS2")]
	Adobe_Japan1_UCS2,
	[FieldName("Adobe-Korea1-UCS2", false)]
	[ResourceMapping("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Korea1-UCS2")]
	Adobe_Korea1_UCS2
}
