/*
 * Writes a PreservedPart back to its part stream by copying the whole stored Data array in one
 * call, and Value returns the PreservedPart. Data must already be set through PreservedPart.Write,
 * and asking for a package writer throws NotSupportedException.
 */
using System;
using System.IO;

namespace GemBox.Packaging.Preservation
{
    internal sealed class PreservedPartWriter : PartWriter
    {
        private readonly PreservedPart preservedPart;

        public PreservedPartWriter(Part part, PreservedPart preservedPart) : base(part)
        {
            this.preservedPart = preservedPart;
        }

        protected override PackageWriter PackageWriterCore => throw new NotSupportedException();

        public override object Value => preservedPart;

        protected override void Write(Stream stream) => stream.Write(preservedPart.Data, 0, preservedPart.Data.Length);
    }
}
