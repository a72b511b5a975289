/*
 * Wraps a PDF border array of the form [horizontal radius, vertical radius, width, optional dash
 * array] as typed properties. Reads and writes go straight through to the underlying array, and a
 * static factory registration lets such arrays be turned into this wrapper.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfBorder : PdfObject
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo NumberItemInfo = new PdfArrayItemInfo(PdfValueTypes.Number, 392, PdfValueOptions.Required);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo DashArrayItemInfo = new PdfArrayItemInfo(PdfValueTypes.Null | PdfValueTypes.Array, 392, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfArray array;

		/// <summary>
		/// Creates the default border [0 0 1]: square corners, width 1, no dash array.
		/// </summary>
		internal static PdfBorder Create()
		{
			var array = PdfArray.Create(3);
			array.Add(PdfInteger.Zero);
			array.Add(PdfInteger.Zero);
			array.Add(PdfInteger.One);
			return new PdfBorder(array);
		}

		/// <summary>
		/// Registers a factory that wraps arrays in PdfBorder when they are requested as attached
		/// objects.
		/// </summary>
		static PdfBorder()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromArray((PdfArray array) => new PdfBorder(array)));
		}

		private PdfBorder(PdfArray array)
		{
			// The back-link from the array lets the array return this wrapper.
			this.array = array;
			this.array.AttachedObject = this;
		}

		internal override PdfBasicCollection Source => array;

		public double RadiusX
		{
			get { return array.GetValue<PdfNumber>(0, NumberItemInfo).Value; }
			set { array[0, NumberItemInfo] = PdfNumber.Create(value); }
		}

		public double RadiusY
		{
			get { return array.GetValue<PdfNumber>(1, NumberItemInfo).Value; }
			set { array[1, NumberItemInfo] = PdfNumber.Create(value); }
		}

		public double Width
		{
			get { return array.GetValue<PdfNumber>(2, NumberItemInfo).Value; }
			set { array[2, NumberItemInfo] = PdfNumber.Create(value); }
		}

		public PdfLineDashPattern DashPattern
		{
			get { return PdfLineDashPattern.FromArray(array.GetValue<PdfArray>(3, DashArrayItemInfo), 0); }
			// A solid pattern is stored by nulling element 3.
			set { array[3, DashArrayItemInfo] = value != PdfLineDashPatterns.Solid ? value.ToArray() : null; }
		}

		/// <summary>
		/// True when the values match those from Create plus a solid dash.
		/// </summary>
		public bool IsDefault => (RadiusX == 0) && (RadiusY == 0) && (Width == 1) && (DashPattern == PdfLineDashPatterns.Solid);
	}
}
