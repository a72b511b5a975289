using System;
using System.Collections.Generic;
using System.IO;

internal sealed class TiffReader {
private readonly Stream stream;
private readonly MemoryAllocatorBase allocator;
private ulong nextOffset;
///<summary>
/// TIFF USES LITTLE ENDIAN OR BIG ENDIAN
///</summary>
private mk byteOrder;
private bool isValid;

public TiffReader(Stream stream, MemoryAllocatorBase allocator) {
this.stream = stream;
this.allocator = allocator;
}

public mk GetByteOrder() => byteOrder;
///<summary>
/// TIFF USES LITTLE ENDIAN OR BIG ENDIAN
///</summary>
private void SetByteOrder(mk value) => byteOrder = value;
public bool GetIsValid() => isValid;
private void SetIsValid(bool value) => isValid = value;
///<summary>
/// provides an enumerable to a list of image files
///</summary>
public IEnumerable<LayoutOptions> ReadEntries() {
SetByteOrder(ReadByteOrder(stream));
var header = new avp(stream, GetByteOrder());
header.pku();
nextOffset = header.pks();
SetIsValid(header.pkq());
return ReadImages(header.pkq());
}
///<summary>
/// TIFF USES LITTLE ENDIAN OR BIG ENDIAN
///</summary>
private static mk ReadByteOrder(Stream stream) {
Span<byte> buffer = stackalloc byte[2];
if (stream.Read(buffer) != 2)
throw ThrowHelper3.ThrowUnknownError();
// The two leading bytes must be equal: "II" means little-endian and "MM" means big-endian.
// Anything else throws.
if (buffer[0] == 73 && buffer[1] == 73)
return mk.LittleEndian;
else if (buffer[0] == 77 && buffer[1] == 77)
return mk.BigEndian;
else
throw ThrowHelper3.ThrowUnknownError();
}
///<summary>
/// provides an enumerable to a list of image files
///</summary>
private IEnumerable<LayoutOptions> ReadImages(bool isBigTiff) {
List<dyf> array = new List<dyf>();
// Walks the chain of directories until an offset of zero or an offset past the end of the stream.
while (nextOffset != 0 && nextOffset < (ulong)stream.Length) {
dyf imageConsolidator = new dyf(stream, GetByteOrder(), allocator);
imageConsolidator.ajrq(isBigTiff, nextOffset);
if (imageConsolidator.aoyt.Count > 0) {
imageConsolidator.aoyt.Sort((left, right) => left.Item1.CompareTo(right.Item1));
if (imageConsolidator.aoyt[0].Item1 < imageConsolidator.ajro())
imageConsolidator.ajrr();
}
// The next offset must move strictly forward. Otherwise a cycle could loop forever, so the read
// fails instead.
if (nextOffset >= imageConsolidator.ajro() && imageConsolidator.ajro() != 0)
ThrowHelper3.ThrowFormatError("Images cannot overlap");
nextOffset = imageConsolidator.ajro();
array.Add(imageConsolidator);
// Caps the number of directories at 65534.
if (array.Count >= 65534)
ThrowHelper3.ThrowFormatError("Too many images in file");
}
var enumerableArray = new List<LayoutOptions>(array.Count);
// Entries are built only after the whole chain has been read successfully.
foreach (var consolidator in array) {
consolidator.ajrr();
LayoutOptions element = new LayoutOptions(consolidator.ajrn(), consolidator.aoys);
enumerableArray.Add(element);
}
return enumerableArray;
}
}
