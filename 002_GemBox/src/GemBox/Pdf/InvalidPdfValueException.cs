using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents the exception that occurs when an explicitly retrieved <see cref="PdfBasicObject" /> is of invalid type.
	/// </summary>
	public abstract class InvalidPdfValueException : PdfException
	{
		private protected abstract PairedPointsBase GetSourceValue();

		private protected InvalidPdfValueException(string message, PdfBasicObject value)
			: base(message, null)
		{
			this.value = value;
		}

		/// <summary>
		/// Gets the <see cref="PdfBasicObject" /> whose type is not appropriate.
		/// </summary>
		public PdfBasicObject Value
		{
			get
			{
				return value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfBasicObject value;

		/// <summary>
		/// Gets or sets an optional URL link that points to a topic explaining this exception.
		/// </summary>
		/// <value>A URL link that points to a topic explaining this exception or <c>null</c>.</value>
		public sealed override string? HelpLink
		{
			// Computed from the expected type on each read, so assigning it is not supported.
			get
			{
				return GetSourceValue().Describe();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets the <see cref="PdfBasicObjectType" /> values that represent
		/// the set of appropriate types for the <see cref="Value" /> property.
		/// </summary>
		public IEnumerable<PdfBasicObjectType> ValueAppropriateTypes
		{
			get
			{
				// Materialised with ToList, so each read returns a new list.
				return PdfObjectExtensions3.EnumerateTypes(GetSourceValue().GetSource()).ToList();
			}
		}
	}
}
