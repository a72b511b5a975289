/// <summary>
/// A token holding text and a flag; its string form is GetText().
/// </summary>
internal sealed class NamedToken : TokenBase
{
  public NamedToken(string text, bool flag)
  {
    tokenText = text;
    SetFlag(flag);
  }
  public override string ToString()
  {
    return GetText();
  }
}
