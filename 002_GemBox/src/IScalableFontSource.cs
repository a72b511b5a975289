internal interface IScalableFontSource : DrawOptions
{
GlyphPosition2 Scale(float factor);
}
