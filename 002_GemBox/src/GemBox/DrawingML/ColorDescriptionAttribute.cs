/*
 * Attribute for a single field that stores a name, a uint ARGB value and a ColorSpaceKind, plus an
 * optional settable SystemName. It is not inherited.
 */
namespace GemBox.DrawingML
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	internal sealed class ColorDescriptionAttribute : System.Attribute
	{
		public ColorDescriptionAttribute(string name, uint argb, ColorSpaceKind colorType)
		{
			Name = name;
			Argb = argb;
			ColorType = colorType;
		}

		public string Name { get; }

		public uint Argb { get; }

		public ColorSpaceKind ColorType { get; }

		public string? SystemName { get; set; }
	}
}
