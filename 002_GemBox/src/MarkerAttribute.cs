/*
 * Attribute with no members and no usage restrictions, so applying it only marks the target.
 */
using System;

internal sealed class MarkerAttribute : Attribute
{
    public MarkerAttribute()
    {
    }
}
