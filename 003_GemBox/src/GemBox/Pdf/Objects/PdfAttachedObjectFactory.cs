/*
 * Abstract contract for building an attached object from a basic collection and reporting the type
 * it produces.
 */
using System;

namespace GemBox.Pdf.Objects
{
	internal abstract class PdfAttachedObjectFactory
	{
		#region Constructors

		#endregion

		#region Methods

		public abstract IPdfAttachedObject Create(PdfBasicCollection source);

		#endregion

		#region Properties

		public abstract Type AttachedObjectType
		{
			get;
		}

		#endregion
	}
}
