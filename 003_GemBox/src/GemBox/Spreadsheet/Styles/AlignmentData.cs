using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet.Styles
{
	/// <summary>
	/// Provides alignment data part of the <see cref="CellFormatData"/> inheritable formatting properties.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The default instance of this object has all properties set to <see langword="null"/>.
	/// This means that the cell styled by this format will assume the format applied to it in its parent hierarchy.
	/// </para>
	/// </remarks>
	/// <seealso cref="CellStyle"/>
	/// <seealso cref="CellFormatData"/>
	sealed class AlignmentData : FormatData<AlignmentData>
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HorizontalAlignmentStyle?	horizontal;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private VerticalAlignmentStyle?		vertical;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int?						textRotation;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int?						indent;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool?						wrapText;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool?						shrinkToFit;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextDirection?				textDirection;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AlignmentData"/> class.
		/// </summary>
		public AlignmentData() { }

		/// <summary>
		/// Copy constructor used by Clone. Every field has to be copied here, or a clone made
		/// before a write would lose that setting.
		/// </summary>
		private AlignmentData(AlignmentData source)
		{
			horizontal	= source.horizontal;
			vertical	= source.vertical;
			textRotation = source.textRotation;
			indent		= source.indent;
			wrapText	= source.wrapText;
			shrinkToFit	= source.shrinkToFit;
			this.textDirection = source.textDirection;
		}

		#endregion

		#region Properties

		#region Horizontal

		/// <summary>
		/// Gets or sets the <see cref="HorizontalAlignmentStyle"/> of the cell.
		/// </summary>
		/// <returns>
		/// The <see cref="HorizontalAlignmentStyle"/> for the cell if one is defined;
		/// otherwise, <see langword="null"/>.
		/// </returns>
		/// <remarks>
		/// For example, in order to set all cells in column “A” so that their content is horizontally centered,
		/// C# code would look like this:
		/// <code language="C#">
		/// <![CDATA[
		/// workbook.Worksheets[0].Columns[0].Style.Alignment.Horizontal = HorizontalAlignmentStyle.Center;
		/// ]]>
		/// </code>
		/// and Visual Basic code would look like this:
		/// <code language="VB.NET">
		/// <![CDATA[
		/// Workbook.Worksheets(0).Columns(0).Style.Alignment.Horizontal = HorizontalAlignmentStyle.Center
		/// ]]>
		/// </code>
		/// </remarks>
		/// <seealso cref="ExcelFile.Worksheets" />
		/// <seealso cref="ExcelWorksheet.Columns"/>
		/// <seealso cref="ExcelColumn.Style"/>
		/// <seealso cref="CellStyle.Alignment"/>
		public HorizontalAlignmentStyle? Horizontal
		{
			get { return horizontal; }
			// SetValue is shared by every setter in this class, so all changes go through the base
			// type's update path.
			set { SetValue(ref horizontal, value); }
		}

		#endregion

		#region Vertical

		/// <summary>
		/// Gets or sets the <see cref="VerticalAlignmentStyle"/> of the cell.
		/// </summary>
		/// <returns>
		/// The <see cref="VerticalAlignmentStyle"/> for the cell if one is defined;
		/// otherwise, <see langword="null"/>.
		/// </returns>
		/// <seealso cref="ExcelFile.Worksheets" />
		/// <seealso cref="ExcelWorksheet.Rows"/>
		/// <seealso cref="ExcelRow.Style"/>
		/// <seealso cref="CellStyle.Alignment"/>
		public VerticalAlignmentStyle? Vertical
		{
			get { return vertical; }
			set { SetValue(ref vertical, value); }
		}

		#endregion

		#region TextRotation

		/// <summary>
		/// Gets or sets the raw text rotation value of the cell alignment.
		/// </summary>
		/// <value>
		/// A <see cref="Nullable{T}"/> value representing the text rotation
		/// for the cell if one is defined; otherwise, <see langword="null"/>.
		/// </value>
		/// <seealso cref="Rotation"/>
		/// <seealso cref="IsTextVertical"/>
		public int? TextRotation
		{
			get { return textRotation; }
			set { SetValue(ref textRotation, value); }
		}

		#endregion

		#region Indent

		/// <summary>
		/// Gets or sets the <see cref="int"/> value representing the number of spaces.
		/// </summary>
		/// <value>
		/// The <see cref="int"/> value representing the number of spaces for the cell
		/// if one is defined; otherwise, <see langword="null"/>.
		/// </value>
		/// <remarks>
		/// For example, in order to set all cells in the “D1:H8” range so that they have their content indented for 3 spaces,
		/// C# code would look like this:
		/// <code language="C#">
		/// <![CDATA[
		/// workbook.Worksheets[0].Cells.GetSubrange("D1:H8").Style.Alignment.Indent = 3;
		/// ]]>
		/// </code>
		/// and Visual Basic code would look like this:
		/// <code language="VB.NET">
		/// <![CDATA[
		/// Workbook.Worksheets(0).Cells.GetSubrange("D1:H8").Style.Alignment.Indent = 3
		/// ]]>
		/// </code>
		/// </remarks>
		/// <seealso cref="ExcelFile.Worksheets" />
		/// <seealso cref="ExcelWorksheet.Cells" />
		/// <seealso cref="CellRange.Style" />
		/// <seealso cref="CellStyle.Alignment"/>
		public int? Indent
		{
			get { return indent; }
			set { SetValue(ref indent, value); }
		}

		#endregion

		#region WrapText

		/// <summary>
		/// Gets or sets a value indicating whether text that is too large to fit in the cell should be wrapped.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if text that is too large to fit in the cell should be wrapped;
		/// otherwise, <see langword="false"/>.
		/// </value>
		/// <remarks>
		/// For example, in order to set all cells in the “A2:C4” range as to wrap text that is too large to fit in the cell,
		/// C# code would look like this:
		/// <code language="C#">
		/// <![CDATA[
		/// workbook.Worksheets[0].Cells.GetSubrange("A2:C4").Style.Alignment.WrapText = true;
		/// ]]>
		/// </code>
		/// and Visual Basic code would look like this:
		/// <code language="VB.NET">
		/// <![CDATA[
		/// Workbook.Worksheets(0).Cells.GetSubrange("A2:C4").Style.Alignment.WrapText = True
		/// ]]>
		/// </code>
		/// </remarks>
		/// <seealso cref="ExcelFile.Worksheets" />
		/// <seealso cref="ExcelWorksheet.Cells" />
		/// <seealso cref="CellRange.Style" />
		/// <seealso cref="CellStyle.Alignment"/>
		public bool? WrapText
		{
			get { return wrapText; }
			set { SetValue(ref wrapText, value); }
		}

		#endregion

		#region ShrinkToFit

		/// <summary>
		/// Gets or sets a value indicating whether the content of a cell should automatically shrink text
		/// in order to display all of the data in the cell.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the content of a cell should automatically shrink text in
		/// order to display all of the data in the cell; otherwise, <see langword="false"/>.
		/// </value>
		/// <remarks>
		/// For example, in order to set the “A5” cell as to automatically shrink text
		/// in order to display all of the data in the cell, C# code would look like this:
		/// <code language="C#">
		/// <![CDATA[
		/// workbook.Worksheets[0].Cells["A5"].Style.Alignment.ShrinkToFit = true;
		/// ]]>
		/// </code>
		/// and Visual Basic code would look like this:
		/// <code language="VB.NET">
		/// <![CDATA[
		/// Workbook.Worksheets(0).Cells("A5").Style.Alignment.ShrinkToFit = True
		/// ]]>
		/// </code>
		/// </remarks>
		/// <seealso cref="ExcelFile.Worksheets" />
		/// <seealso cref="ExcelWorksheet.Cells" />
		/// <seealso cref="CellRange.Style" />
		/// <seealso cref="CellStyle.Alignment"/>
		public bool? ShrinkToFit
		{
			get { return shrinkToFit; }
			set { SetValue(ref shrinkToFit, value); }
		}

		#endregion

		#region Rotation

		/// <summary>
		/// <para>
		/// Gets or sets the rotation in degrees that should be applied to the cell.
		/// </para>
		/// <para>
		/// Simplified version of <see cref="TextRotation"/> that provides supported directly as a degrees value.
		/// </para>
		/// <para>
		/// Specify a value from -90 to 90 as the rotation angle, where negative numbers specify clockwise rotation, and positive numbers
		/// indicate counter-clockwise rotation in degrees. 90 specifies text reading from bottom to top; -90 specifies text reading
		/// from top to bottom.
		/// </para>
		/// <note type="caution">
		/// <para>Text can be set to display vertically with a value of 255, which stacks the text vertically so that it reads from top to bottom.
		/// This angle is not considered an angle of rotation, and is not allowed as a value for the rotation angle 
		/// (<see cref="Rotation"/> property). Uploaded 255 value is converted to null when read.
		/// </para>
		/// </note>
		/// </summary>
		/// <value>
		/// A <see cref="Nullable{T}"/> value representing the rotation for the cell
		/// if one is defined; otherwise, <see langword="null"/>.
		/// </value>
		/// <remarks>
		/// For example, in order to rotate text counter-clockwise by 20 degrees in "A5" cell,
		/// C# code would look like this:
		/// <code language="C#">
		/// <![CDATA[
		/// workbook.Worksheets[0].Cells["A5"].Style.Alignment.Rotation = 20;
		/// ]]>
		/// </code>
		/// and Visual Basic code would look like this:
		/// <code language="VB.NET">
		/// <![CDATA[
		/// Workbook.Worksheets(0).Cells("A5").Style.Alignment.Rotation = 20
		/// ]]>
		/// </code>
		/// </remarks>
		/// <seealso cref="ExcelFile.Worksheets" />
		/// <seealso cref="ExcelWorksheet.Cells" />
		/// <seealso cref="CellRange.Style" />
		/// <seealso cref="CellStyle.Alignment"/>
		/// <seealso cref="TextRotation" />
		/// <seealso cref="IsTextVertical"/>
		public int? Rotation
		{
			// Stored TextRotation uses 0..90 for counter-clockwise angles, 91..180 for clockwise
			// angles and 255 for stacked vertical text. Any other stored value reads back as null,
			// the same as an unset rotation.
			get
			{
				if (textRotation == null)
					return null;

				var value = textRotation.Value;
				// The value 255 marks stacked vertical text rather than an angle, so Rotation
				// hides it. IsTextVertical is the way to read it.
				if (value == 255)
					return null;

				if (value >= 0 && value <= 90)
					return value;
				// 91..180 maps back to negative degrees. For example, a stored 135 reads as 90 -
				// 135 = -45, and a stored 180 reads as -90.
				if (value > 90 && value <= 180)
					return 90 - value;

				return null;
			}
			set
			{
				// Setting null clears the raw TextRotation as well, so it also clears a
				// vertical-text 255.
				if (value == null)
				{
					this.TextRotation = null;
					return;
				}

				// Outside -90..90 the raw value is cleared instead of throwing. For example,
				// setting 120 leaves TextRotation null.
				var v = value.Value;
				// Setting 0..90 stores the angle unchanged, so a setting of 20 stores 20.
				if (v >= 0 && v <= 90)
					this.TextRotation = v;
				else if (v < 0 && v >= -90)
					this.TextRotation = 90 - v; // These values are 91..180.
				else
					this.TextRotation = null;
			}
		}

		#endregion

		#region IsTextVertical

		/// <summary>
		/// <para>
		/// Gets or sets a value indicating if cell text is vertically oriented.
		/// </para>
		/// <para>
		/// Affects the value of <see cref="TextRotation"/> property: sets it to 255 or 0, or removes it.
		/// </para>
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the text is vertically oriented in the cell; otherwise, <see langword="false"/>.
		/// </value>
		/// <seealso cref="Rotation"/>
		/// <seealso cref="TextRotation"/>
		public bool? IsTextVertical
		{
			// Only 255 counts as vertical. Any other non-null rotation, including 0 or 45, reads
			// as false rather than null.
			get { return textRotation == null ? null : (bool?)(textRotation == 255); }
			// Setting false overwrites any existing angle with 0, and setting null clears the
			// rotation entirely.
			set { TextRotation = value == null ? null : (value == true ? 255 : 0); }
		}

		#endregion

		#region TextDirection

		/// <summary>
		/// Gets or sets the <see cref="TextDirection"/> of the cell.
		/// </summary>
		/// <returns>
		/// The <see cref="TextDirection"/> for the cell if one is defined;
		/// otherwise, <see langword="null"/>.
		/// </returns>
		/// <remarks>
		/// For example, in order to set all cells in range “A1:C2” to right-to-left text direction,
		/// C# code would look like this:
		/// <code language="C#">
		/// <![CDATA[
		/// workbook.Worksheets[0].Cells.GetSubrange("A1:C2").Style.Alignment.TextDirection = TextDirection.RightToLeft;
		/// ]]>
		/// </code>
		/// and Visual Basic code would look like this:
		/// <code language="VB.NET">
		/// <![CDATA[
		/// Workbook.Worksheets(0).Cells.GetSubrange("A1:C2").Style.Alignment.TextDirection = TextDirection.RightToLeft
		/// ]]>
		/// </code>
		/// </remarks>
		/// <seealso cref="ExcelFile.Worksheets" />
		/// <seealso cref="ExcelWorksheet.Cells" />
		/// <seealso cref="CellRange.Style" />
		/// <seealso cref="CellStyle.Alignment"/>
		public TextDirection? TextDirection
		{
			get { return this.textDirection; }
			set { this.SetValue(ref this.textDirection, value); }
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Creates a new object that is a copy of the current <see cref="FormatData{T}"/> instance.
		/// </summary>
		/// <returns>
		/// A cloned <see cref="FormatData{T}"/> instance.
		/// </returns>
		public override AlignmentData Clone()
		{
			return new AlignmentData(this);
		}

		/// <summary>
		/// Test if the current instance has the same value as another.
		/// </summary>
		/// <param name="other">Another instance to compare to.</param>
		/// <returns>
		/// <see langword="true"/> if both instances have the same value; otherwise, <see langword="false"/>.
		/// </returns>
		protected override bool StructuralEquals(AlignmentData other)
		{
			// Every field that Clone copies is compared here and added to AddHashCodes. Equal
			// instances must hash alike, so any new field has to be added to all three.
			return this.horizontal == other.horizontal && this.vertical == other.vertical &&
				this.textRotation == other.textRotation && this.indent == other.indent &&
				this.wrapText == other.wrapText && this.shrinkToFit == other.shrinkToFit &&
				this.textDirection == other.textDirection;
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <param name="hashCode">The hash code to which the hash codes of individual properties will be added.</param>
		protected override void AddHashCodes(ref HashCode hashCode)
		{
			// Hashes the same seven fields, in a fixed order, that StructuralEquals compares.
			hashCode.Add(horizontal.GetHashCode());
			hashCode.Add(vertical.GetHashCode());
			hashCode.Add(textRotation.GetHashCode());
			hashCode.Add(indent.GetHashCode());
			hashCode.Add(wrapText.GetHashCode());
			hashCode.Add(shrinkToFit.GetHashCode());
			hashCode.Add(this.textDirection.GetHashCode());
		}

		/// <summary>
		/// Returns a <see cref="string"/> that represents the current instance.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> that represents the current instance.
		/// </returns>
		public override string ToString()
		{
			// Names and values alternate in the array, one name followed by its value for each
			// field.
			return RuntimeHelper.ToString(new object[] { "Horizontal", horizontal, "Vertical", vertical, "TextRotation", textRotation, "Indent", indent,
				"WrapText", wrapText, "ShrinkToFit", shrinkToFit, "TextDirection", this.textDirection });
		}

		#endregion
	}
}
