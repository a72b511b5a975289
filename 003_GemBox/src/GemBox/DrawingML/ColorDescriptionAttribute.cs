using System;

namespace GemBox.DrawingML
{
	/// <summary>
	/// Describes a field by specifying its name, ARGB value and color type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	internal sealed class ColorDescriptionAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColorDescriptionAttribute" /> class.
		/// </summary>
		/// <param name="name">The name of the color.</param>
		/// <param name="argb">The ARGB value of the color.</param>
		/// <param name="colorType">The color type.</param>
		public ColorDescriptionAttribute(string name, uint argb, ColorCategory colorType)
		{
			// Name, Argb and ColorType are fixed at construction; only SystemName can be set
			// afterwards, as a named argument where the attribute is applied.
			this.Name = name;
			this.Argb = argb;
			this.ColorType = colorType;
		}

		/// <summary>
		/// Gets the name of the color.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the ARGB value of the color.
		/// </summary>
		public uint Argb { get; }

		/// <summary>
		/// Gets the color type.
		/// </summary>
		public ColorCategory ColorType { get; }

		/// <summary>
		/// Gets or sets the system name of the color.
		/// </summary>
		public string? SystemName { get; set; }
	}
}
