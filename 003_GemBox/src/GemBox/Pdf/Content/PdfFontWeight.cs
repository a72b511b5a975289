namespace GemBox.Pdf.Content
{
	// https://msdn.microsoft.com/en-us/library/aa970905.aspx.
	// Gives approximate values with range and meaning.
	internal enum PdfFontWeight
	{
		Thin = 100,

		ExtraLight = 200,

		Light = 300,

		Normal = 400,

		Medium = 500,

		SemiBold = 600,

		Bold = 700,

		ExtraBold = 800,

		Black = 900
	}
}
