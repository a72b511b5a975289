/// <summary>
/// Names nine PDF object kinds, Null through IndirectObject, with values 0 to 8.
/// </summary>
internal enum PdfObjectType
{
	Null,
	Boolean,
	Number,
	Name,
	String,
	Array,
	Dictionary,
	Stream,
	IndirectObject,
}
