/*
 * Abstract factory that turns a PDF collection into a PDF object host through a caller-supplied
 * delegate. The three static helpers fix which collection type the delegate accepts (dictionary,
 * array or any basic collection) and wrap it in the private DelegatingFactory, which reports the
 * produced type through GetObjectType and casts the incoming collection before calling the
 * delegate.
 */
using System;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal abstract class PdfObjectFactory : fcq
{
    protected PdfObjectFactory()
    {
    }

    public static PdfObjectFactory ForDictionary<TPdfObject>(
        Func<PdfDictionary, TPdfObject> create)
        where TPdfObject : PdfObject
    {
        return new DelegatingFactory<PdfDictionary, TPdfObject>(create);
    }

    public static PdfObjectFactory ForArray<TPdfObject>(
        Func<PdfArray, TPdfObject> create)
        where TPdfObject : PdfObject
    {
        return new DelegatingFactory<PdfArray, TPdfObject>(create);
    }

    public static PdfObjectFactory ForCollection<TPdfObject>(
        Func<PdfBasicCollection, TPdfObject> create)
        where TPdfObject : PdfObject
    {
        return new DelegatingFactory<PdfBasicCollection, TPdfObject>(create);
    }

    private sealed class DelegatingFactory<T0, T1> : PdfObjectFactory
        where T0 : PdfBasicCollection
        where T1 : PdfObject, IPdfObjectHost
    {
        private readonly Func<T0, T1> factory;

        internal DelegatingFactory(Func<T0, T1> factory)
        {
            this.factory = factory;
        }

        public override Type GetObjectType()
        {
            return typeof(T1);
        }

        public override IPdfObjectHost Create(PdfBasicCollection collection)
        {
            // The cast throws InvalidCastException when the collection is not T0, for example an
            // array handed to a dictionary factory.
            return factory((T0)collection);
        }
    }
}
