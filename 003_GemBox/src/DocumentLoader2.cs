/*
 * Builds a document object for a named file. CreateFromStream buffers the input in memory. When
 * the extension matches one label and the bytes start with a fixed eight-byte signature, the class
 * id of the stream's root entry picks the document type and the document visits the reader.
 * Otherwise CreateFromExtension picks the type and Open reads the buffer.
 */
using System;
using System.IO;

internal static class DocumentLoader2
{
	public static IStreamSerializable CreateFromExtension( string fileName, string contentType )
	{
		string extension = Path.GetExtension( fileName ).ToUpperInvariant();
		// An external content type takes precedence over any extension, and only the file name,
		// without its directory, is kept.
		if( ContentTypes.IsExternal( contentType ) )
			return new ExternalDocument( Path.GetFileName( fileName ) );

		Guid classId;
		// Extensions are compared upper-cased, and anything unmatched falls back to the Default
		// class id.
		if( extension == StringTable.GetLabel( -535491127 ) )
			classId = ContentTypes.ClassIds.Format1;
		else if( extension == StringTable.GetLabel( -535491383 ) )
			classId = ContentTypes.ClassIds.Format2;
		else if( extension == StringTable.GetLabel( -535491970 ) )
			classId = ContentTypes.ClassIds.Format3;
		else if( extension == StringTable.GetLabel( -535491900 ) )
			classId = ContentTypes.ClassIds.Format4;
		else if( extension == StringTable.GetLabel( -535491774 ) )
			classId = ContentTypes.ClassIds.Format5;
		else if( extension == StringTable.GetLabel( -535491201 ) )
			classId = ContentTypes.ClassIds.Format6;
		else
			classId = ContentTypes.ClassIds.Default;

		return TransformFactory.CreateFromGuid( classId );
	}

	public static IStreamSerializable CreateFromStream( string fileName, Stream stream, string contentType )
	{
		string extension = Path.GetExtension( fileName ).ToUpperInvariant();
		MemoryStream buffer = StreamCopier.ToMemoryStream( stream );
		// The && means the header check runs only for this one extension.
		if( extension == StringTable.GetLabel( -535489208 ) && IsCompoundFile( buffer ) )
		{
			StreamProfileReader reader = new StreamProfileReader( buffer );
			IRecordVisitor document = TransformFactory.CreateFromGuid( reader.GetRootEntry().GetClassId() );
			document.Visit( reader );
			return document;
		}

		IStreamSerializable result = CreateFromExtension( fileName, contentType );
		result.Open( buffer, fileName );
		return result;
	}

	private static bool IsCompoundFile( MemoryStream stream )
	{
		if( stream.Length < 8 )
			return false;

		Span<byte> header = stackalloc byte[8];
		StreamHelper2.ReadExactly( stream, header );
		// Rewinding to 0 lets the reader or Open start again from the first byte.
		stream.Position = 0;
		ReadOnlySpan<byte> signature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
		return header.SequenceEqual( signature );
	}
}
