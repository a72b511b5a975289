/*
 * Wraps another record source so that each quad read from it is passed by reference to the
 * matrix's byjr before being returned. Identity for ToString is taken from the wrapped source.
 */
namespace GemBox.Document
{
    internal sealed class ProcessedStore : IRecordSource
    {
        public Quad ReadNext()
        {
            Quad quad = GetInner().ReadNext();
            GetPostProcessor().byjr(ref quad);
            return quad;
        }

        public override string ToString()
        {
            return GetInner().ToString();
        }

        private readonly IRecordSource inner;

        private readonly Matrix postProcessor;

        public ProcessedStore(IRecordSource source, Matrix matrix)
        {
            this.inner = source;
            this.postProcessor = matrix;
        }

        internal IRecordSource GetInner()
        {
            return this.inner;
        }

        public Matrix GetPostProcessor()
        {
            return this.postProcessor;
        }
    }
}
