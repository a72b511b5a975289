/*
 * Turns a two-character numeric Text into a barcode pattern string. The number modulo 4 chooses
 * one of four layout strings. Each 'a' or 'b' in that layout appends the pattern for the digit at
 * the same position, taken from set A or set B. The result begins with a fixed resource prefix and
 * gets a separator after the first layout character; BuildName returns it.
 */
using System;

#nullable disable
internal sealed class LocaleCodeProvider : ValidatedText, IBarcodeEncoder
{
  /// <summary>
  /// Both pattern sets are indexed by a single digit, 0 to 9.
  /// </summary>
  private readonly string[] setAPatterns = new string[10]
  {
    ResourceStrings.GetString(-1865229778),
    ResourceStrings.GetString(-1865229808),
    ResourceStrings.GetString(-1865229822),
    ResourceStrings.GetString(-1865229708),
    ResourceStrings.GetString(-1865229722),
    ResourceStrings.GetString(-1865229720),
    ResourceStrings.GetString(-1865229734),
    ResourceStrings.GetString(-1865229748),
    ResourceStrings.GetString(-1865229634),
    ResourceStrings.GetString(-1865229664)
  };
  private readonly string[] setBPatterns = new string[10]
  {
    ResourceStrings.GetString(-1865229678),
    ResourceStrings.GetString(-1865229692),
    ResourceStrings.GetString(-1865229578),
    ResourceStrings.GetString(-1865229576),
    ResourceStrings.GetString(-1865229590),
    ResourceStrings.GetString(-1865229604),
    ResourceStrings.GetString(-1865229618),
    ResourceStrings.GetString(-1865230032),
    ResourceStrings.GetString(-1865230046),
    ResourceStrings.GetString(-1865230060)
  };
  private readonly string[] layouts = new string[4]
  {
    ResourceStrings.GetString(-1865239730),
    ResourceStrings.GetString(-1865239627),
    ResourceStrings.GetString(-1865239620),
    ResourceStrings.GetString(-1865239645)
  };

  public LocaleCodeProvider(string barcode) => this.Text = barcode;

  private string Encode()
  {
    // Problems are reported through Fail with a resource message: a length other than 2, text
    // rejected by ValidatedText.IsValid, or a value int.Parse cannot read.
    if (this.Text.Length != 2)
      this.Fail(ResourceStrings.GetString(-1865239638));
    if (!ValidatedText.IsValid(this.Text))
      this.Fail(ResourceStrings.GetString(-1865239572));
    string layout = string.Empty;
    try
    {
      // For example, Text "37" gives 37 % 4 = 1, so layouts[1] is used.
      layout = this.layouts[int.Parse(this.Text.Trim()) % 4];
    }
    catch
    {
      this.Fail(ResourceStrings.GetString(-1865240009));
    }
    string type = ResourceStrings.GetString(-1865240057);
    int index = 0;
    foreach (char ch in layout)
    {
      switch (ch)
      {
        case 'a':
          type += this.setAPatterns[int.Parse(this.Text[index].ToString())];
          break;
        case 'b':
          type += this.setBPatterns[int.Parse(this.Text[index].ToString())];
          break;
      }
      if (index++ == 0)
        type += ResourceStrings.GetString(-1865220825);
    }
    return type;
  }

  protected override string BuildName() => this.Encode();
}
