/*
 * Defers building an inner transform until the first header, trailer, block or chunk call needs
 * it, then forwards each of these calls unchanged to that inner object. The constructor stores two
 * inputs and raises a pending flag, and EnsureInitialized consumes that flag to do the one-time
 * build.
 */
namespace GemBox.Spreadsheet
{
    internal sealed partial class LazyInitializedTransform : biy
    {
        public LazyInitializedTransform(hrs hrsData, chb chbData, cij cijData) : base(hrsData)
        {
            // The pending flag stays true until EnsureInitialized runs, so building waits for
            // first use.
            aiuh = true;
            aiuf = chbData;
            aiug = cijData;
        }

        /// <summary>
        /// Each override calls EnsureInitialized before forwarding, because aiui is only assigned
        /// there.
        /// </summary>
        protected internal override byte[] ProcessHeader(miz mizData, byte[] buffer, int indexX, int count, out int bytesRead, out int bytesWritten)
        {
            EnsureInitialized();
            return aiui.ProcessHeader(mizData, buffer, indexX, count, out bytesRead, out bytesWritten);
        }

        protected internal override byte[] ProcessTrailer(miz mizData, byte[] buffer, int indexX, int count, out int bytesRead, out int bytesWritten)
        {
            EnsureInitialized();
            return aiui.ProcessTrailer(mizData, buffer, indexX, count, out bytesRead, out bytesWritten);
        }

        protected internal override byte[] TransformBlock(miz mizData, kck requestData, byte[] buffer, int indexX, int count, out int bytesRead, out int bytesWritten)
        {
            EnsureInitialized();
            return aiui.TransformBlock(mizData, requestData, buffer, indexX, count, out bytesRead, out bytesWritten);
        }

        protected internal override byte[] TransformFinalBlock(miz mizData, kck requestData, byte[] buffer, int indexX, int count, out int bytesRead, out int bytesWritten)
        {
            EnsureInitialized();
            return aiui.TransformFinalBlock(mizData, requestData, buffer, indexX, count, out bytesRead, out bytesWritten);
        }

        protected internal override byte[] __nd801053a7f806f484cabaada(miz mizData, kck requestData, byte[] buffer, int indexX, int count, out int bytesRead, out int bytesWritten)
        {
            EnsureInitialized();
            return aiui.__nd801053a7f806f484cabaada(mizData, requestData, buffer, indexX, count, out bytesRead, out bytesWritten);
        }

        protected internal override byte[] ProcessFinalChunk(miz mizData, kck requestData, byte[] buffer, int indexX, int count, out int bytesRead, out int bytesWritten)
        {
            EnsureInitialized();
            return aiui.ProcessFinalChunk(mizData, requestData, buffer, indexX, count, out bytesRead, out bytesWritten);
        }

        /// <summary>
        /// Public, so a caller can also force the build before any transform call.
        /// </summary>
        public void EnsureInitialized()
        {
            if (aiuh)
            {
                // Cleared before the build steps, so a nested call during building does not
                // rebuild, and a step that throws is not retried later.
                aiuh = false;
                // One settings instance feeds both the call on aiuf and the creation of aiui, so
                // both see the same object.
                hzd settings = aiug.aifp().ajlp();
                aiuf.ahxt(settings, aauu());
                aiui = aauu().__ndb98c139f5b04612f6a71c7a(settings, new jjc?(aiug.aifm().bnnc()));
                // The finished transform is handed back to aiug.
                aiug.aift(aiui);
            }
        }
    }
}
