/*
 * Implements IStreamOpener over the local file system: OpenRead opens an existing file, and
 * OpenWrite creates a file or overwrites one.
 */
using System.IO;

namespace GemBox.Spreadsheet
{
    internal sealed class FileStreamOpener : IStreamOpener
    {
        public FileStreamOpener() {
        }

        public Stream OpenRead(string path) {
            return File.OpenRead(path);
        }

        public Stream OpenWrite(string path) {
            return File.Create(path);
        }
    }
}
