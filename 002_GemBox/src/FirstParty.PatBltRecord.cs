/*
 * Models a WMF META_PATBLT record as a raster operation plus four 16-bit values. Read and Write
 * move these through a binary stream, and AppendDescription lists them as text lines.
 */
using External.Wmf;
using System.IO;
using System.Text;

[WmfRecord(Type = WmfRecordType.META_PATBLT, Size = 9)]
internal sealed class PatBltRecord: WmfRecord2 {
            private RasterOperation2 rasterOperation;
            private short left;
            private short top;
            private short width;
            private short height;

            public PatBltRecord() {}

            public RasterOperation2 GetRasterOperation() {
                return rasterOperation;
            }

            public void SetRasterOperation(RasterOperation2 value) {
                rasterOperation = value;
            }

            public short GetLeft() {
                return left;
            }

            public void SetLeft(short value) {
                left = value;
            }

            public short GetTop() {
                return top;
            }

            public void SetTop(short value) {
                top = value;
            }

            public short GetWidth() {
                return width;
            }

            public void SetWidth(short value) {
                width = value;
            }

            public short GetHeight() {
                return height;
            }

            public void SetHeight(short value) {
                height = value;
            }

            /// <summary>
            /// The payload is 12 bytes in this order: a 32-bit raster operation, then left, top,
            /// width and height as signed 16-bit values. The raster operation is cast straight to
            /// RasterOperation2 without a range check.
            /// </summary>
            public override void Read(BinaryReader reader) {
                SetRasterOperation((RasterOperation2) reader.ReadUInt32());
                SetLeft(reader.ReadInt16());
                SetTop(reader.ReadInt16());
                SetWidth(reader.ReadInt16());
                SetHeight(reader.ReadInt16());
            }

            /// <summary>
            /// Base record data goes out first, then the fields in exactly Read's order, so a
            /// change to one layout has to be made in the other.
            /// </summary>
            public override void Write(BinaryWriter writer) {
                base.Write(writer);
                writer.Write((uint) GetRasterOperation());
                writer.Write(GetLeft());
                writer.Write(GetTop());
                writer.Write(GetWidth());
                writer.Write(GetHeight());
            }

            /// <summary>
            /// Appends one labelled line per field after the base class's description, in the same
            /// order as the binary layout.
            /// </summary>
            protected override void AppendDescription(StringBuilder builder) {
                base.AppendDescription(builder);
                builder.AppendLine(ResourceStrings.ResolveString(1898319317) + GetRasterOperation());
                builder.AppendLine(ResourceStrings.ResolveString(1898319335) + GetLeft());
                builder.AppendLine(ResourceStrings.ResolveString(1898316310) + GetTop());
                builder.AppendLine(ResourceStrings.ResolveString(1898317667) + GetWidth());
                builder.AppendLine(ResourceStrings.ResolveString(1898317713) + GetHeight());
            }
        }
