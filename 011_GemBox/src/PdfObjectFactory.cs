/*
 * Wraps a creation delegate as a factory tied to one kind of PDF source. Each static helper fixes
 * the source type (dictionary, array or any ObjectSource) and the result type. Create casts the
 * incoming source to that type before calling the delegate, so a source of the wrong kind throws
 * InvalidCastException.
 */
using System;

internal abstract class PdfObjectFactory : PdfFactoryBase {

	protected PdfObjectFactory() {
	}

	public static PdfObjectFactory ForDictionary<TPdfObject>(Func<PdfDictionary, TPdfObject> create) where TPdfObject : ObjectBase {
		return new TypedFactory<PdfDictionary, TPdfObject>(create);
	}

	public static PdfObjectFactory ForArray<TPdfObject>(Func<PdfArray, TPdfObject> create) where TPdfObject : ObjectBase {
		return new TypedFactory<PdfArray, TPdfObject>(create);
	}

	public static PdfObjectFactory ForSource<TPdfObject>(Func<ObjectSource, TPdfObject> create) where TPdfObject : ObjectBase {
		return new TypedFactory<ObjectSource, TPdfObject>(create);
	}

	private sealed class TypedFactory<TSource, TPdfObject> : PdfObjectFactory where TSource : ObjectSource where TPdfObject : ObjectBase, IContentPackage {
		private readonly Func<TSource, TPdfObject> _create;

		internal TypedFactory(Func<TSource, TPdfObject> create) {
			_create = create;
		}

		/// <summary>
		/// Reports the result type from the type argument alone, without calling the delegate.
		/// </summary>
		public override Type ResultType() => typeof(TPdfObject);

		public override IContentPackage Create(ObjectSource source) => _create((TSource)source);
	}
}
