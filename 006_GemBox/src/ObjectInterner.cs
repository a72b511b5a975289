/*
 * Interns poly nodes, fonts and font cache keys, returning one stored instance for each set of
 * equal inputs. The stored instance is both key and value, so a later equal argument resolves to
 * that object. FinalizeKeys resets every interned font.
 */
using System.Collections.Generic;

internal sealed class ObjectInterner
{
	public ObjectInterner()
	{
	}

	internal PolyNode Intern( PolyNode a )
	{
		if( !polyNodes.TryGetValue( a, out var b ) )
		{
			// Builds a new node instead of storing the argument, and interns the value from cawy()
			// first so nested parts are shared too.
			b = new PolyNode( Intern( a.cawy() ), a.caxa(), a.caxc(), a.caxe() );
			polyNodes.Add( b, b );
		}

		return b;
	}

	internal TextFont Intern( TextFont a )
	{
		if( !fonts.TryGetValue( a, out var b ) )
		{
			b = new TextFont( Intern( a.GetSpec() ), a.GetSize() );
			fonts.Add( b, b );
		}

		return b;
	}

	internal FontCacheKey Intern( FontCacheKey a )
	{
		if( !fontKeys.TryGetValue( a, out var b ) )
		{
			b = new FontCacheKey( a.GetFontSource(), a.GetCustomFont(), a.GetRequestedFamily() );
			fontKeys.Add( b, b );
		}

		return b;
	}

	internal void FinalizeKeys()
	{
		foreach( var a in fonts.Keys ) a.ResetHbFont();
	}

	private readonly Dictionary<PolyNode, PolyNode> polyNodes = new Dictionary<PolyNode, PolyNode>();
	private readonly Dictionary<TextFont, TextFont> fonts = new Dictionary<TextFont, TextFont>();
	private readonly Dictionary<FontCacheKey, FontCacheKey> fontKeys = new Dictionary<FontCacheKey, FontCacheKey>();
}
