/*
 * Declares an element exposing info, metadata and entries; With and WithOption return Element3
 * values carrying an effect.
 */
using System.Collections.Generic;

internal interface Element3
{
    RenderContext GetInfo();
    IDictionary<object, object> GetMetadata();
    Handle GetEntries();
    Element3 WithOption(IEffect effect, Placement placement);
    Element3 With(IEffect effect);
}
