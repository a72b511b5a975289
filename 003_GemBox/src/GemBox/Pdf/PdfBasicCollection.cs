/*
 * Typed list wrappers over PDF arrays, plus the factory that lets an array build its wrapper when
 * needed. PdfIntegerCollection and PdfNumberCollection each register a factory from their static
 * constructor and point the wrapped array's AttachedObject back at themselves. They convert
 * elements one at a time through ConvertItem and ConvertBackItem. PdfItemCollection does the same
 * conversion through delegates supplied by the caller. PdfObjectFactory hides the concrete
 * collection type behind Create, which casts the source back to the type the stored lambda
 * expects.
 */
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf
{
	#region PdfIntegerCollection

	internal sealed class PdfIntegerCollection : PdfCollection<int>
	{
		/// <summary>
		/// Runs once, before the first instance is made or a static member is used, so the factory
		/// is registered only after this type has been touched.
		/// </summary>
		static PdfIntegerCollection()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromArray<PdfIntegerCollection>(array => new PdfIntegerCollection(array)));
		}

		/// <summary>
		/// Without item info this falls back to the number item info, so integer arrays are
		/// described as number-typed. Setting AttachedObject links the array back to this wrapper.
		/// </summary>
		public PdfIntegerCollection(PdfArray items, PdfArrayItemInfo itemInfo = null) : base(itemInfo ?? PdfNumberCollection.ItemInfo)
		{
			this.items = items;
			this.items.AttachedObject = this;
		}

		public PdfIntegerCollection() : this(PdfArray.Create())
		{
		}

		/// <summary>
		/// Returns null for null, and returns the same instance when it already is an integer
		/// collection. Any other list is copied element by element into a new array, so later
		/// changes to the source list are not seen here.
		/// </summary>
		public static PdfIntegerCollection GetOrCreate(IList<int> items)
		{
			if (items == null)
				return null;

			if (items is PdfIntegerCollection value)
				return value;

			var pdfObject = PdfArray.Create(items.Count);

			for (int i = 0; i < items.Count; i++)
				pdfObject.Add(PdfInteger.Create(items[i]));

			return new PdfIntegerCollection(pdfObject);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfArray items;

		#region Overrides

		internal sealed override PdfBasicCollection Source => items;

		internal sealed override PdfArray Items => items;

		private protected override sealed int ConvertItem(PdfBasicObject value)
		{
			// Throws InvalidCastException if the array holds an element that cannot be cast to
			// PdfInteger.
			return ((PdfInteger) value).Value;
		}

		private protected override sealed PdfBasicObject ConvertBackItem(int item)
		{
			return PdfInteger.Create(item);
		}

		#endregion
	}

	#endregion

	#region PdfItemCollection

	/// <summary>
	/// Generic wrapper whose element conversion is supplied as two delegates. Here itemInfo may
	/// stay null, while the integer and number collections substitute a default.
	/// </summary>
	internal class PdfItemCollection<T> : PdfCollection<T>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfArray items;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Func<PdfBasicObject, T> convertItemFunc;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Func<T, PdfBasicObject> convertbackItemFunc;

		public PdfItemCollection(PdfArray items, Func<PdfBasicObject, T> convertItemFunc, Func<T, PdfBasicObject> convertBackItemFunc, PdfArrayItemInfo itemInfo = null) : base(itemInfo)
		{
			this.items = items;
			this.items.AttachedObject = this;
			this.convertItemFunc = convertItemFunc;
			this.convertbackItemFunc = convertBackItemFunc;
		}

		#region Overrides

		internal sealed override PdfBasicCollection Source => items;

		internal sealed override PdfArray Items => items;

		private protected override sealed T ConvertItem(PdfBasicObject value)
		{
			return convertItemFunc(value);
		}

		private protected override sealed PdfBasicObject ConvertBackItem(T item)
		{
			return convertbackItemFunc(item);
		}

		#endregion
	}

	#endregion

	#region PdfNumberCollection

	internal sealed class PdfNumberCollection : PdfCollection<double>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfArrayItemInfo ItemInfo = new PdfArrayItemInfo(PdfValueTypes.Number);

		static PdfNumberCollection()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromArray<PdfNumberCollection>(array => new PdfNumberCollection(array)));
		}

		public PdfNumberCollection(PdfArray items, PdfArrayItemInfo itemInfo = null) : base(itemInfo ?? ItemInfo)
		{
			this.items = items;
			this.items.AttachedObject = this;
		}

		public PdfNumberCollection() : this(PdfArray.Create())
		{
		}

		/// <summary>
		/// Follows the same rules as the integer version: null yields null, an existing number
		/// collection is returned unchanged, and other lists are copied into a new array of
		/// PdfNumber elements.
		/// </summary>
		public static PdfNumberCollection GetOrCreate(IList<double> items)
		{
			if (items == null)
				return null;

			if (items is PdfNumberCollection value) 
				return value;

			PdfArray pdfObject = PdfArray.Create(items.Count);

			for (var i = 0; i < items.Count; i++)
				pdfObject.Add(PdfNumber.Create(items[i]));

			return new PdfNumberCollection(pdfObject);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfArray items;

		#region Overrides

		internal sealed override PdfBasicCollection Source => items;

		internal sealed override PdfArray Items => items;

		private protected override sealed double ConvertItem(PdfBasicObject value)
		{
			// Throws InvalidCastException for any element that cannot be cast to PdfNumber.
			return ((PdfNumber) value).Value;
		}

		private protected override sealed PdfBasicObject ConvertBackItem(double item)
		{
			return PdfNumber.Create(item);
		}

		#endregion
	}

	#endregion

	#region PdfObjectFactory

	abstract class PdfObjectFactory : PdfAttachedObjectFactory
	{
		public static PdfObjectFactory FromDictionary<TPdfObject>(Func<PdfDictionary, TPdfObject> factory) where TPdfObject : PdfObject
		{
			return new PdfObjectFactoryImpl<PdfDictionary, TPdfObject>(factory);
		}

		public static PdfObjectFactory FromArray<TPdfObject>(Func<PdfArray, TPdfObject> factory) where TPdfObject : PdfObject
		{
			return new PdfObjectFactoryImpl<PdfArray, TPdfObject>(factory);
		}

		public static PdfObjectFactory FromCollection<TPdfObject>(Func<PdfBasicCollection, TPdfObject> factory) where TPdfObject : PdfObject
		{
			return new PdfObjectFactoryImpl<PdfBasicCollection, TPdfObject>(factory);
		}

		protected PdfObjectFactory()
		{
		}

		/// <summary>
		/// The source collection type is fixed by the generic argument. Create therefore throws
		/// InvalidCastException when given a different kind of collection, for example a dictionary
		/// passed to a factory built by FromArray.
		/// </summary>
		private sealed class PdfObjectFactoryImpl<TPdfBasicCollection, TPdfObject> : PdfObjectFactory
			where TPdfBasicCollection : PdfBasicCollection
			where TPdfObject : PdfObject, IPdfAttachedObject
		{
			private readonly Func<TPdfBasicCollection, TPdfObject> factory;

			internal PdfObjectFactoryImpl(Func<TPdfBasicCollection, TPdfObject> factory)
			{
				this.factory = factory;
			}

			/// <summary>
			/// Reports the wrapper type this factory produces, taken from the generic argument
			/// rather than from a created instance.
			/// </summary>
			public override Type AttachedObjectType => typeof(TPdfObject);

			public override IPdfAttachedObject Create(PdfBasicCollection source)
			{
				return factory((TPdfBasicCollection) source);
			}
		}
	}

	#endregion
}
