/*
 * Uses a temporary file's path as the key and deletes that file on disposal, tying the file's
 * lifetime to the key.
 */
namespace GemBox
{
    using System.IO;

    internal sealed class TempFileKey : KeyBase
    {
        private readonly string path;

        public TempFileKey(string path)
        {
            this.path = path;
        }

        public string GetPath()
        {
            return path;
        }

        /// <summary>
        /// The path is returned exactly as given, so differently written paths to one file give
        /// different keys.
        /// </summary>
        public override string GetKey()
        {
            return GetPath();
        }

        /// <summary>
        /// Deletes the temporary file, ignoring any failure.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (File.Exists(GetPath()))
                    File.Delete(GetPath());
            }
            catch
            {
            }
        }
    }
}
