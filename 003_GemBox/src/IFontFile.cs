/// <summary>
/// Font file kinds, each labelled with its own member name except Unknown, the zero default, whose
/// label is null; keep labels matching when adding members.
/// </summary>
internal enum IFontFile
{
  [ValueLabel(null, false)] Unknown,
  [ValueLabel("CompositeFamily", false)] CompositeFamily,
  [ValueLabel("TrueTypeOpenCollection", false)] TrueTypeOpenCollection,
  [ValueLabel("TrueType", false)] TrueType,
  [ValueLabel("OpenType", false)] OpenType,
  [ValueLabel("Bitmap", false)] Bitmap,
  [ValueLabel("BitmapApple", false)] BitmapApple,
  [ValueLabel("Type1", false)] Type1,
  [ValueLabel("CFF", false)] CFF,
}
