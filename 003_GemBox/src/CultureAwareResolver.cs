/*
 * Resolves a font descriptor for a resource link through a cache, and falls back to a lookup by
 * localized name when the cached descriptor carries no data. Resolve stores the link, runs the
 * cached lookup on this object, then tries up to two name-based lookups. The IKeyedValue members
 * expose the stored link as the cache key and the descriptor as the cached value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed partial class CultureAwareResolver : LookupState, IKeyedValue, IEquatable<IKeyedValue> {
    [System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
    private ResourceLink link;

    internal FontDescriptor Resolve( ResourceLink resourceLink ) {
        link = resourceLink;
        // The descriptor is cleared before the cached lookup, and the code after it reads
        // fontDescriptor without a null check, so ResolveCached must leave a value in it.
        fontDescriptor = null;
        SourceResolverExtensions.ResolveCached( this );
        if( fontDescriptor.GetData() != null )
            return fontDescriptor;
        // Only the first localized name is used; if there are none, cultureName stays null.
        string cultureName = null;
        foreach( KeyValuePair<CultureInfo, string> category in fontDescriptor.LocalizedNames ) {
            cultureName = category.Value;
            break;
        }
        StyledElementBase resolved = Resolve( FontPathResolver.Create( (Uri)null, cultureName ), fontDescriptor.GetStyle(), out _ );
        if( !ResolveFailed && !resolved.IsLocked() ) {
            FontDescriptor candidate = (FontDescriptor)resolved;
            if( candidate.GetLink().Equals( resourceLink ) )
                return candidate;
            // With no base URI, a different link is still accepted when it has order 0, more than
            // one face, and the requested link sits under the pack base URI.
            if( candidate.GetOrder() == 0 && candidate.GetData().GetInfo().Faces.Length > 1 && PackUriHelper.PackBaseUri.Equals( UriFactory.GetBaseUri( resourceLink.GetUri() ) ) )
                return candidate;
        }
        // The second attempt scopes the name to the link's base URI, and a failed or locked result
        // falls back to the cached descriptor.
        resolved = Resolve( FontPathResolver.Create( UriFactory.GetBaseUri( resourceLink.GetUri() ), cultureName ), fontDescriptor.GetStyle(), out _ );
        if( ResolveFailed || resolved.IsLocked() )
            return fontDescriptor;
        return (FontDescriptor)resolved;
    }

    bool IEquatable< IKeyedValue >.Equals( IKeyedValue other ) => SourceResolverExtensions.SameSource( this, other );

    ResourceLink IKeyedValue.GetKey() => link;

    FontDescriptor IKeyedValue.GetValue() => fontDescriptor;

    void IKeyedValue.SetValue( FontDescriptor value ) => fontDescriptor = value;

    bool IKeyedValue.IsNullValue() => false;
}
