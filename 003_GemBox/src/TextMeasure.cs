/*
 * Measures laid-out text: each public method lays the text out with GlyphLayoutEngine.abzx and
 * passes the runs with the style's DPI, used as a scale factor, to an internal helper. Three
 * bounds helpers return a size taken from margins plus GetAngle and GetWidth, the union of each
 * run's CreateBox rectangle, or that union's far edges measured from the first run's origin. Three
 * matching rect helpers build one GlyphRect per run and report whether any box has a positive bmuy
 * or bmuz. The string overloads only convert to a span.
 */
using System;
using System.Numerics;
using System.Collections.Generic;
using System.Linq;
internal static class TextMeasure
{
public static PathSegment2 MeasureTextBounds(string text, TextStyle2 style)
{
return MeasureTextBounds(text.AsSpan(),style);
}
public static PathSegment2 MeasureTextBounds(ReadOnlySpan<char> text, TextStyle2 style)
{
return UnionBounds(GlyphLayoutEngine.abzx(text,style),style.GetDpi());
}
public static PathSegment2 MeasureTextBoundsOffset(string text, TextStyle2 style)
{
return MeasureTextBoundsOffset(text.AsSpan(),style);
}
public static PathSegment2 MeasureTextBoundsOffset(ReadOnlySpan<char> text, TextStyle2 style)
{
return UnionBoundsOffset(GlyphLayoutEngine.abzx(text,style),style.GetDpi());
}
public static PathSegment2 MeasureTextBoundsRaw(string text, TextStyle2 style)
{
return MeasureTextBoundsRaw(text.AsSpan(),style);
}
public static PathSegment2 MeasureTextBoundsRaw(ReadOnlySpan<char> text, TextStyle2 style)
{
return UnionBoundsRaw(GlyphLayoutEngine.abzx(text,style),style.GetDpi());
}
public static bool TryGetGlyphRects(string text, TextStyle2 style,out ReadOnlySpan<GlyphRect> rects)
{
return TryGetGlyphRects(text.AsSpan(),style,out rects);
}
public static bool TryGetGlyphRects(ReadOnlySpan<char> text, TextStyle2 style,out ReadOnlySpan<GlyphRect> rects)
{
return TryBuildGlyphRects(GlyphLayoutEngine.abzx(text,style),style.GetDpi(),out rects);
}
public static bool TryGetGlyphRectsOffset(string text, TextStyle2 style,out ReadOnlySpan<GlyphRect> rects)
{
return TryGetGlyphRectsOffset(text.AsSpan(),style,out rects);
}
public static bool TryGetGlyphRectsOffset(ReadOnlySpan<char> text, TextStyle2 style,out ReadOnlySpan<GlyphRect> rects)
{
return TryBuildGlyphRectsOffset(GlyphLayoutEngine.abzx(text,style),style.GetDpi(),out rects);
}
public static bool TryGetGlyphRectsRaw(string text, TextStyle2 style,out ReadOnlySpan<GlyphRect> rects)
{
return TryGetGlyphRectsRaw(text.AsSpan(),style,out rects);
}
public static bool TryGetGlyphRectsRaw(ReadOnlySpan<char> text, TextStyle2 style,out ReadOnlySpan<GlyphRect> rects)
{
return TryBuildGlyphRectsRaw(GlyphLayoutEngine.abzx(text,style),style.GetDpi(),out rects);
}
public static int CountGlyphs(string text, TextStyle2 style)
{
return CountGlyphs(text.AsSpan(),style);
}
/// <summary>
/// Counts only the runs for which IsRotated returns true, not every run.
/// </summary>
public static int CountGlyphs(ReadOnlySpan<char> text, TextStyle2 style)
{
return GlyphLayoutEngine.abzx(text,style).Count((PlacedGlyphRun glyph)=>glyph.IsRotated());
}
/// <summary>
/// Empty input returns PathSegment2.bmur; otherwise the result always sits at origin 0,0, and only
/// its size reflects the glyphs.
/// </summary>
internal static PathSegment2 UnionBounds(IReadOnlyList<PlacedGlyphRun> glyphs, float scale)
{
if(glyphs.Count==0)
return PathSegment2.bmur;
float x; float y; float maxY=float.MinValue; float maxX=float.MinValue;
float minX=float.MaxValue; float minY=float.MaxValue;
int i; Vector2 size; float right,bottom;
for(i=0;i<glyphs.Count;++i) {
PlacedGlyphRun glyph=glyphs[i]; Vector2 margin=glyph.GetMargin();
x=margin.X; y=margin.Y;
// Rotated runs are stacked: orientation 0 pushes y down to at least the largest bottom so far, any
// other orientation pushes x right to at least the largest right edge. With two rotated
// orientation-0 runs at margin (0,0) and GetWidth 10, the second starts at y 10 and the height
// becomes 20.
if(glyph.IsRotated()) {
if(glyph.GetOrientation()==0)
y=MathF.Max(y,maxY);
else
x=MathF.Max(x,maxX);
}
right=x+glyph.GetAngle(); bottom=y+glyph.GetWidth();
if(minX>x)
minX=x;
if(minY>y)
minY=y;
if(maxX<right)
maxX=right;
if(maxY<bottom)
maxY=bottom;
} size=(new Vector2(maxX,maxY)-new Vector2(minX,minY))*scale;
return new PathSegment2(0,0,MathF.Ceiling(size.X),MathF.Ceiling(size.Y));
}
/// <summary>
/// Width and height run from the scaled origin of the first run only to the union's far edges
/// (bmve, bmvf), e.g. a right edge of 40.5 and origin X of 10 give width 31 after rounding up.
/// </summary>
internal static PathSegment2 UnionBoundsOffset(IReadOnlyList<PlacedGlyphRun> glyphs, float scale)
{
if(glyphs.Count==0)
return PathSegment2.bmur;
Vector2 origin=glyphs[0].GetOrigin()*scale; var bounds=UnionBoundsRaw(glyphs,scale);
return new PathSegment2(0,0,MathF.Ceiling(bounds.bmve()-origin.X),MathF.Ceiling(bounds.bmvf()-origin.Y));
}
/// <summary>
/// Each run's box is already scaled by CreateBox; bmvg, bmvd, bmve and bmvf are treated as its
/// left, top, right and bottom, and the extremes become the union passed to bmvh.
/// </summary>
internal static PathSegment2 UnionBoundsRaw(IReadOnlyList<PlacedGlyphRun> glyphs, float scale)
{
if(glyphs.Count==0)
return PathSegment2.bmur;
int i; float left=float.MaxValue; float top=float.MaxValue;
float bottom=float.MinValue; float right=float.MinValue;
for(i=0;i<glyphs.Count;++i) {
var box=glyphs[i].CreateBox(scale);
if(left>box.bmvg())
left=box.bmvg();
if(top>box.bmvd())
top=box.bmvd();
if(bottom<box.bmvf())
bottom=box.bmvf();
if(right<box.bmve())
right=box.bmve();
}
return PathSegment2.bmvh(left,top,right,bottom);
}
/// <summary>
/// Empty input yields an empty span and false; otherwise one rect per run in input order, with true
/// when at least one box is non-empty.
/// </summary>
internal static bool TryBuildGlyphRects(IReadOnlyList<PlacedGlyphRun> glyphs, float scale,out ReadOnlySpan<GlyphRect> rects)
{
bool hasArea=false;
if(glyphs.Count==0) {
rects=Array.Empty<GlyphRect>();
return hasArea;
}
var result=new GlyphRect[glyphs.Count];
for(int i=0;i<glyphs.Count;++i) {
// The box is sized only from GetAngle and GetWidth times scale, placed at 0,0, ignoring the run's
// margin and origin.
PlacedGlyphRun glyph=glyphs[i]; PathSegment2 box=new PathSegment2(0,0,glyph.GetAngle()*scale,glyph.GetWidth()*scale);
hasArea|=box.bmuy()>0||box.bmuz()>0;
result[i]=new GlyphRect(glyph.GetFont().bgmx().bils(),in box);
} rects=result;
return hasArea;
}
internal static bool TryBuildGlyphRectsOffset(IReadOnlyList<PlacedGlyphRun> glyphs, float scale,out ReadOnlySpan<GlyphRect> rects)
{
bool hasArea=false;
if(glyphs.Count==0) {
rects=Array.Empty<GlyphRect>();
return hasArea;
}
var result=new GlyphRect[glyphs.Count];
for(int i=0;i<glyphs.Count;++i) {
PlacedGlyphRun glyph=glyphs[i]; var box=glyph.CreateBox(scale);
// Unlike UnionBoundsOffset, each box's far edges are measured from that run's own scaled origin,
// not from the first run's.
var origin=glyph.GetOrigin()*scale; box=new PathSegment2(0,0,box.bmve()-origin.X,box.bmvf()-origin.Y);
hasArea|=box.bmuy()>0||box.bmuz()>0;
result[i]=new GlyphRect(glyph.GetFont().bgmx().bils(),in box);
} rects=result;
return hasArea;
}
internal static bool TryBuildGlyphRectsRaw(IReadOnlyList<PlacedGlyphRun> glyphs, float scale,out ReadOnlySpan<GlyphRect> rects)
{
bool hasArea=false;
if(glyphs.Count==0) {
rects=Array.Empty<GlyphRect>();
return hasArea;
}
var result=new GlyphRect[glyphs.Count];
for(int i=0;i<glyphs.Count;++i) {
PlacedGlyphRun glyph=glyphs[i]; var box=glyph.CreateBox(scale);
hasArea|=box.bmuy()>0||box.bmuz()>0;
result[i]=new GlyphRect(glyph.GetFont().bgmx().bils(),in box);
} rects=result;
return hasArea;
}
}
