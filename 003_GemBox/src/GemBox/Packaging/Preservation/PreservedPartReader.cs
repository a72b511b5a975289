/*
 * Reads a part's stream into a PreservedPart without parsing it. Read hands the stream to
 * PreservedPart.Write, which stores its bytes, and Value returns that same PreservedPart; asking
 * for a package reader throws NotSupportedException.
 */
using System;
using System.IO;

namespace GemBox.Packaging.Preservation
{
    internal sealed class PreservedPartReader : PartReader
    {
        private readonly PreservedPart preservedPart;

        public PreservedPartReader(Part part, PreservedPart preservedPart) : base(part)
        {
            this.preservedPart = preservedPart;
        }

        protected override PackageReader PackageReaderCore => throw new NotSupportedException();

        public override object Value => preservedPart;

        protected override void Read(Stream stream) => preservedPart.Write(stream);
    }
}
