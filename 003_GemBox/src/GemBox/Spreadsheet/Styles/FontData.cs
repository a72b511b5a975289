using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet.Styles
{
	/// <summary>
	/// Provides information about font's characteristics.
	/// </summary>
	internal sealed class FontData : FormatData<FontData>
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string scheme;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? weight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? charset;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? italic;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? strikeThrough;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ColorData? color;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? size;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private UnderlineStyle? underline;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ScriptPosition? verticalAlignment;

		#endregion

		#region Constructors

		/// <exclude/>
		public FontData() { }

		/// <summary>
		/// Every field is immutable or a value type, so copying by assignment gives an independent
		/// clone.
		/// </summary>
		private FontData(FontData source)
		{
			name = source.name;
			scheme = source.scheme;
			weight = source.weight;
			charset = source.charset;
			italic = source.italic;
			strikeThrough = source.strikeThrough;
			color = source.color;
			size = source.size;
			underline = source.underline;
			verticalAlignment = source.verticalAlignment;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name of the font.
		/// </summary>
		public string Name { get { return name; } set { SetValue(ref name, value); } }

		/// <summary>
		/// Gets or sets the name of the font scheme this font definition is part of.
		/// </summary>
		public string Scheme { get { return scheme; } set { SetValue(ref scheme, value); } }

		/// <summary>
		/// Gets or sets the weight of the font.
		/// </summary>
		public int? Weight { get { return weight; } set { SetValue(ref weight, value); } }

		/// <summary>
		/// Gets or sets bold property of the font.
		/// </summary>
		public bool? Bold
		{
			// Weights of 550 and above count as bold, so a weight of 600 reads as bold and 500
			// does not.
			get { return this.weight == null ? (bool?) null : (this.weight.Value >= 550); }
			// Setting true stores 700 and false stores 400; any other weight set earlier is
			// overwritten.
			set { this.SetValue(ref this.weight, value == null ? (int?) null : (value.Value ? 700 : 400)); }
		}

		/// <summary>
		/// Gets or sets italic property of the font.
		/// </summary>
		public bool? Italic { get { return italic; } set { SetValue(ref italic, value); } }

		/// <summary>
		/// Gets or sets drawing of strikethrough line on the font.
		/// </summary>
		public bool? StrikeThrough { get { return strikeThrough; } set { SetValue(ref strikeThrough, value); } }

		/// <summary>
		/// Gets or sets the font color.
		/// </summary>
		public ColorData? Color { get { return color; } set { SetValue(ref color, value); } }

		/// <summary>
		/// Gets or sets the font size in points.
		/// </summary>
		public double? Size { get { return size; } set { SetValue(ref size, value); } }

		/// <summary>
		/// Gets or sets the font underlining style.
		/// </summary>
		public UnderlineStyle? Underline { get { return underline; } set { SetValue(ref underline, value); } }

		/// <summary>
		/// Gets or sets the vertical aligment of the font (subscript or superscript).
		/// </summary>
		public ScriptPosition? VerticalAlignment { get { return this.verticalAlignment; } set { this.SetValue(ref this.verticalAlignment, value); } }

		/// <summary>
		/// Gets or sets the character set for font.
		/// </summary>
		public int? Charset { get { return charset; } set { SetValue(ref charset, value); } }

		/// <summary>
		/// Gets or sets the font size in twips (1/20 of a point).
		/// </summary>
		public int? SizeTwip { get { return size == null ? (int?) null : (int) (size.Value * 20 + 0.5); } set { Size = value == null ? (double?) null : value.Value / 20.0; } }

		#endregion

		#region (Public) Methods

		/// <exclude/>
		public override FontData Clone()
		{
			return new FontData(this);
		}

		/// <exclude/>
		protected override bool StructuralEquals(FontData other)
		{
			// Size is compared exactly as a double, so 11 and 11.0000001 are different fonts, even
			// though both give a SizeTwip of 220.
			return
				name == other.name &&
				scheme == other.scheme &&
				weight == other.weight &&
				charset == other.charset &&
				italic == other.italic &&
				strikeThrough == other.strikeThrough &&
				color == other.color &&
				size == other.size &&
				underline == other.underline &&
				verticalAlignment == other.verticalAlignment;
		}

		/// <exclude/>
		protected override void AddHashCodes(ref HashCode hashCode)
		{
			// Every field that equality compares is hashed, so equal fonts get equal hashes.
			hashCode.Add(name != null ? name.GetHashCode() : 0);
			hashCode.Add(scheme != null ? scheme.GetHashCode() : 0);
			// Hashing a nullable with no value gives zero, so null fields need no explicit check
			// here.
			hashCode.Add(weight.GetHashCode());
			hashCode.Add(charset.GetHashCode());
			hashCode.Add(italic.GetHashCode());
			hashCode.Add(strikeThrough.GetHashCode());
			hashCode.Add(color.GetHashCode());
			hashCode.Add(size.GetHashCode());
			hashCode.Add(underline.GetHashCode());
			hashCode.Add(verticalAlignment.GetHashCode());
		}

		/// <exclude/>
		public override string ToString()
		{
			return RuntimeHelper.ToString(
				"Name", name,
				"Scheme", scheme,
				"Weight", weight,
				"Italic", italic,
				"StrikeThrough", strikeThrough,
				"Color", color,
				"Size", size,
				"Underline", underline,
				"VerticalAlignment", verticalAlignment,
				"Charset", charset
			);
		}

		#endregion
	}
}
