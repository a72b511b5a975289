/*
 * Reads a list element and its items into one flat list of paragraphs. ReadList applies its
 * attributes to the shared StyleResolver2, raises the list level while its children are read and
 * lowers it afterward. Nested lists therefore get deeper levels as ReadItems recurses back into
 * ReadList. Each item paragraph gets a list format chosen from its outline level, and items under
 * the second group kind lose that list format again.
 */
using System.Collections.Generic;

internal static class ParagraphSequence
{
	private static GemBox.Document.Paragraph ApplyListFormat( StyleResolver2 styles, GemBox.Document.Paragraph paragraph )
	{
		// Outline level 0 takes the resolver's current-level format; a level n above 0 takes the
		// format at n - 1, so level 2 uses index 1.
		var ilvl = ( int )paragraph.ParagraphFormat.OutlineLevel;
		GemBox.Document.ListFormat listFormat = ilvl == 0 ? styles.CreateListFormat( null ) : styles.CreateListFormatAt( ilvl - 1, null );

		paragraph.ListFormat = listFormat;

		GemBox.Document.ParagraphFormat paragraphFormatA = paragraph.ParagraphFormat;
		// Copies special indentation and the cmbz value from the chosen list level's paragraph
		// format onto the paragraph.
		GemBox.Document.ParagraphFormat paragraphFormatB = listFormat.ListLevelFormat.ParagraphFormat;
		paragraphFormatA.SpecialIndentation = paragraphFormatB.SpecialIndentation;
		paragraphFormatA.cmca( paragraphFormatB.cmbz() );
		return paragraph;
	}

	private static List<GemBox.Document.Paragraph> ReadItems( XmlElementReader reader, StyleResolver2 styles )
	{
		var result = new List<GemBox.Document.Paragraph>();

		foreach( var name in reader.GetChildContents() )
		{
			// Unrecognized child names are skipped, and a nested list's paragraphs are appended in
			// place.
			if( name == ResourceStrings.GetString( -1864972825 ) )
			{
				result.Add( ApplyListFormat( styles, ParagraphFactory.CreateNumberedParagraph( reader, styles, out _ ) ) );
			}
			else if( name == ResourceStrings.GetString( -1864972822 ) )
			{
				result.Add( ApplyListFormat( styles, ParagraphFactory.CreateParagraph( reader, styles, false, out _ ) ) );
			}
			else if( name == ResourceStrings.GetString( -1864972835 ) )
			{
				result.AddRange( ParagraphSequence.ReadList( reader, styles ) );
			}
		}

		return result;
	}

	public static IList<GemBox.Document.Paragraph> ReadList( XmlElementReader reader, StyleResolver2 styles )
	{
		string ilvl = null;
		string listId = null;
		foreach( KeyValuePair<string, string> c in reader.GetAttributes() )
		{
			string d = c.Key;
			if( d == ResourceStrings.GetString( -1864988669 ) )
			{
				// Also kept as the second argument to RenameList below; it stays null when the
				// attribute is absent.
				styles.DefaultListName = ilvl = c.Value;
			}
			else if( d == ResourceStrings.GetString( -1864988554 ) )
			{
				listId = c.Value;
			}
			else if( d == ResourceStrings.GetString( -1864973187 ) )
			{
				GemBox.Document.ListStyle result;
				// A list style name the resolver does not know is ignored.
				if( !styles.GetListStyles().TryGetValue( c.Value, out result ) ) continue;
				styles.SetListStyle( result );
			}
			else
			{
				DocumentExtensions6.Touch( c.Key );
			}
		}

		// Runs after the attribute loop, so both values are known whatever the attribute order.
		if( listId != null ) styles.RenameList( listId, ilvl );

		var l = new List<GemBox.Document.Paragraph>();
		styles.IncrementListLevel( null );

		foreach( var e in reader.GetChildContents() )
		{
			if( e == ResourceStrings.GetString( -1864988563 ) )
			{
				l.AddRange( ReadItems( reader, styles ) );
			}
			else if( e == ResourceStrings.GetString( -1864988584 ) )
			{
				var f = ReadItems( reader, styles );
				// These paragraphs keep the formatting copied in ApplyListFormat but lose their
				// list format.
				foreach( var m in f ) m.ListFormat = null;
				l.AddRange( f );
			}
		}

		styles.DecrementListLevel( null );
		return l;
	}
}
