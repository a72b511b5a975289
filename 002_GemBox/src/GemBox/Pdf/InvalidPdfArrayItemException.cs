using GemBox.Pdf.Objects;
using System.Diagnostics;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents the exception that is thrown when a <see cref="PdfArray" /> item value is of invalid type.
	/// </summary>
	public sealed class InvalidPdfArrayItemException : InvalidPdfValueException
	{
		/// <summary>
		/// The array and index are kept so a caller can locate the offending item. The expected
		/// type drives HelpLink and ValueAppropriateTypes.
		/// </summary>
		internal InvalidPdfArrayItemException(string message, ArrayElementInfo type, PdfArray array, int index, PdfBasicObject item)
			: base(message, item)
		{
			this.type = type;
			this.array = array;
			this.index = index;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ArrayElementInfo type;

		internal ArrayElementInfo GetExpectedType()
		{
			return type;
		}

		/// <summary>
		/// Gets the <see cref="PdfArray" /> instance containing an item whose PDF object value type is not appropriate.
		/// </summary>
		public PdfArray Array
		{
			get
			{
				return array;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfArray array;

		/// <summary>
		/// Gets the zero-based index of the item whose PDF object value type is not appropriate.
		/// </summary>
		public int Index
		{
			get
			{
				return index;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int index;

		private protected override PairedPointsBase GetSourceValue()
		{
			// The expected element type is the source that the base class uses to describe this
			// exception.
			return GetExpectedType();
		}
	}
}
