/*
 * Represents a TrueType/OpenType collection, either backed by a collection file whose member fonts
 * are parsed only when first indexed, or built up in memory from added fonts. The indexer copies
 * one member's offset header and table records into a shared scratch stream and parses them from
 * there. Save writes every member's tables first and then fills in the collection header and
 * per-font offset tables in front of them.
 */
using GemBox.Drawing.Text.Fonts.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen
{
	/// <summary>
	/// The file constructor creates a fixed-size array of nulls, one slot per font in the header,
	/// while the parameterless one creates a growable list; an array used as IList throws
	/// NotSupportedException on Add and Remove, which IsReadOnly reflects by returning true
	/// whenever File is set.
	/// </summary>
	internal sealed class TrueTypeOpenCollectionFont : CollectionGlyphFont, ICollection<TrueTypeOpenFont>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IList<TrueTypeOpenFont> fonts;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public TrueTypeOpenCollectionFontFile File
		{
			get;
		}

		public override void ResetHarfBuzz()
		{
			// Slots for fonts that were never loaded are still null and are skipped.
			for ( var i = 0; i < this.fonts.Count; i++ ) this.fonts[i]?.ResetHarfBuzz();
		}

		internal TrueTypeOpenCollectionFont( TrueTypeOpenCollectionFontFile file )
		{
			File = file;
			fonts = new TrueTypeOpenFont[file.TTCHeader.numFonts];
		}

		public TrueTypeOpenCollectionFont()
		{
			fonts = new List<TrueTypeOpenFont>();
		}

		public override FontFormat Format => FontFormat.TrueTypeOpenCollection;

		public override int FontCount => fonts.Count;

		/// <summary>
		/// Uses double-checked locking on the fonts list so each member is parsed at most once when
		/// several threads request it. The member's 12-byte header is copied first, then tableCount
		/// × 16 bytes of table records; for example, 15 tables give 240 more bytes and a 252-byte
		/// stream. A short read from the collection file throws FormatException.
		/// </summary>
		public new TrueTypeOpenFont this[ int index ]
		{
			get
			{
				var font = fonts[index];

				if ( font == null )
				{
					lock ( fonts )
					{
						font = fonts[index];

						if ( font == null )
						{
							using ( var stream = TrueTypeOpenSharedStream.Open() )
							{
								stream.Reset();

								var reader = new TrueTypeOpenReader( stream );
								uint fileTag;
								ushort tableCount;

								using ( var collectionStream = File.Open() )
								{
									stream.Length = 12;
									collectionStream.Position = File.TTCHeader.offsetTable[index];

									if ( stream.Write( collectionStream, 12 ) < 12 )
									{
										throw new FormatException();
									}

									stream.Position = 0;
									fileTag = reader.ReadUInt32();
									tableCount = reader.ReadUInt16();

									stream.Position = stream.Length;
									var tableLength = tableCount << 4;
									stream.Length += tableLength;
									if ( stream.Write( collectionStream, tableLength ) < tableLength )
									{
										throw new FormatException();
									}
								}

								// Position 6 is just past the tag and table count already read, so
								// TrueTypeOpenFontFile.Read continues from the next header field.
								stream.Position = 6;
								font = new TrueTypeOpenFont( TrueTypeOpenFontFile.Read( File, fileTag, tableCount, reader ) );
							}

							font.SetCollection( this );
							fonts[index] = font;
						}
					}
				}

				return font;
			}
		}

		public void AddFont( TrueTypeOpenFont font )
		{
			font.SetCollection( this );
			fonts.Add( font );
		}

		public bool RemoveFont( TrueTypeOpenFont font )
		{
			if ( fonts.Remove( font ) )
			{
				font.SetCollection( null );
				return true;
			}

			return false;
		}

		/// <summary>
		/// Lays out the file as the collection header, the offset tables, and then the table data.
		/// For two fonts with 10 and 12 tables, the header takes 12 + 2 × 4 = 20 bytes and the
		/// offset tables take 172 and 204, so table data starts at 396. One builtTables dictionary
		/// is passed to every font's WriteTables call, and indexing each font forces any unloaded
		/// member to be parsed.
		/// </summary>
		public override void Save( Stream fileStream )
		{
			var fontOffsetsLength = 12 + (this.FontCount << 2);
			var fileLength = fontOffsetsLength;
			for ( int i = 0, iLength = this.FontCount; i < iLength; i++ ) fileLength += 12 + (this[i].TableCount << 4);

			var tables = new TableRecord[this.FontCount][];
			var builtTables = new Dictionary<TrueTypeOpenFontTable, TableRecord>();

			fileStream.Position = fileLength;
			for ( int i = 0, iLength = this.FontCount; i < iLength; i++ ) tables[i] = this[i].WriteTables( fileStream, builtTables );

			using ( var stream = TrueTypeOpenSharedStream.Open() )
			{
				stream.Length = fileLength;
				stream.Position = fontOffsetsLength;

				var writer = new TrueTypeOpenWriter( stream );

				var offsetTable = new uint[this.FontCount];
				for ( var i = 0; i < offsetTable.Length; i++ )
				{
					offsetTable[i] = writer.Offset;
					this[i].WriteOffsetTable( tables[i], writer );
				}

				// The header is written last because it needs the offset of each font's offset
				// table, which is known only after those tables are written; the finished block is
				// then copied over the start of fileStream.
				stream.Position = 0;
				new TTCHeader( offsetTable, 0u, 0u, 0u ).Write( writer );

				stream.Position = 0;
				fileStream.Position = 0;
				stream.Read( fileStream, stream.Length );
			}
		}

		protected override FontFile FileCore => File;

		protected override GlyphFont GetItemCore( int index )
		{
			return this[index];
		}

		#region ICollection<TrueTypeOpenFont> implementation

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool ICollection<TrueTypeOpenFont>.IsReadOnly => File != null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int ICollection<TrueTypeOpenFont>.Count => FontCount;

		void ICollection<TrueTypeOpenFont>.Add( TrueTypeOpenFont item )
		{
			AddFont( item );
		}

		bool ICollection<TrueTypeOpenFont>.Remove( TrueTypeOpenFont item )
		{
			return RemoveFont( item );
		}

		/// <summary>
		/// Removes from the end so the list never shifts, and each removal also detaches the font
		/// from this collection.
		/// </summary>
		void ICollection<TrueTypeOpenFont>.Clear()
		{
			while ( FontCount > 0 )
			{
				RemoveFont( fonts[fonts.Count - 1] );
			}
		}

		/// <summary>
		/// Membership is decided by the font's Collection reference, not by searching the list.
		/// </summary>
		bool ICollection<TrueTypeOpenFont>.Contains( TrueTypeOpenFont item )
		{
			return item?.Collection == this;
		}

		void ICollection<TrueTypeOpenFont>.CopyTo( TrueTypeOpenFont[] array, int arrayIndex )
		{
			foreach ( var item in (IEnumerable<TrueTypeOpenFont>) this )
			{
				array[arrayIndex++] = item;
			}
		}

		IEnumerator<TrueTypeOpenFont> IEnumerable<TrueTypeOpenFont>.GetEnumerator()
		{
			for ( int i = 0, count = FontCount; i < count; i++ )
			{
				yield return this[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			for ( int i = 0, count = FontCount; i < count; i++ )
			{
				yield return this[i];
			}
		}

		#endregion ICollection<TrueTypeOpenFont> implementation
	}
}
