using System;

namespace GemBox.Pdf.Content.Matrices
{
	/// <summary>
	/// Identity is 0, so a flag test against Identity is always true; compare for equality instead.
	/// </summary>
	[Flags]
	internal enum PdfMatrixTypes
	{
		/// <summary>
		/// <para>The matrix is the identity matrix. </para>
		/// <para>It may be assumed that the matrix has no effect on the coordinate system or rendering it applies to. </para>
		/// <para>The absence of this flag should not be taken to imply anything about the matrix. </para>
		/// <para>If none of the flags is set, the matrix may or may not be the identity and the matrix methods will calculate the actual value. </para>
		/// </summary>
		Identity = 0x0000,

		/// <summary>
		/// <para>The matrix is known to be a translation matrix. </para>
		/// </summary>
		Translation = 0x0001,

		/// <summary>
		/// <para>The matrix is known to be a scaling matrix. </para>
		/// </summary>
		Scaling = 0x0002,

		/// <summary> 
		/// <para>The matrix is known to be a combination of translation and scaling matrices. </para>
		/// <para>It is equivalent to (<see cref="Translation"/> | <see cref="Scaling"/>). </para>
		/// </summary>
		TranslationScaling = 0x0003,

		/// <summary>
		/// <para>The matrix is known to be something other than a translation matrix or a scaling matrix. </para>
		/// </summary>
		Unknown = 0x0004,
	}
}
