#nullable enable
// ReSharper disable AssignNullToNotNullAttribute, ClassNeverInstantiated.Global, NotAccessedField.Local, PartialTypeWithSinglePart, UnusedType.Global, UnusedTypeParameter, ArrangeTypeModifiers

using System.Collections.Generic;

sealed class ReferenceInterner
{
	/// <summary>
	/// Each map stores a value as its own key, so looking up any equal value returns the single
	/// shared instance.
	/// </summary>
	readonly Dictionary<TextContext2, TextContext2> textContexts = new();
	readonly Dictionary<TextFont, TextFont> textFonts = new();
	readonly Dictionary<FontDescriptor2, FontDescriptor2> fontDescriptors = new();

	public ReferenceInterner()
	{

	}

	// This should not be used concurrently from multiple threads while adding new objects.
	internal TextContext2 Intern( TextContext2 value ) 
	{
		if ( !textContexts.TryGetValue( value, out var result ) )
		{
			// This stores a new instance built around the interned font rather than the argument,
			// so all cached contexts share one font object.
			result = new( Intern( value.GetFont() ), value.GetTextLayout(), value.GetBrush(), value.GetStyle() );
			textContexts.Add( result, result );
		}

		return result;
	}

	// This should not be used concurrently from multiple threads while adding new objects.
	internal TextFont Intern( TextFont value )
	{
		if ( !textFonts.TryGetValue( value, out var result ) )
		{
			result = new( Intern( value.GetFontDescriptor() ), value.GetSize() );
			textFonts.Add( result, result );
		}

		return result;
	}

	// This should not be used concurrently from multiple threads while adding new objects.
	internal FontDescriptor2 Intern( FontDescriptor2 value )
	{
		if ( !fontDescriptors.TryGetValue( value, out var result ) )
		{
			result = new( value.GetFace(), value.GetSource(), value.GetName() );
			fontDescriptors.Add( result, result );
		}

		return result;
	}

	internal void ResolveTypeSpecs()
	{
		// Only fonts that went through Intern are reset.
		foreach ( var font in textFonts.Keys )
		{
			font.ResetHarfBuzzFont();
		}
	}
}
