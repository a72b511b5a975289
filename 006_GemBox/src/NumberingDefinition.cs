/*
 * Holds seven independent optional strings, from title to remarks, each behind a plain getter and
 * setter.
 */
#nullable disable
/// <summary>
/// Every field starts null, and any value, null included, is stored as given; nothing here links
/// one field to another or checks a value.
/// </summary>
internal sealed class NumberingDefinition
{
  private string title;
  private string author;
  private string vendor;
  private string edition;
  private string locale;
  private string category;
  private string remarks;

  public string GetTitle() => this.title;

  public void SetTitle(string value) => this.title = value;

  public string GetAuthor() => this.author;

  public void SetAuthor(string value) => this.author = value;

  public string GetVendor() => this.vendor;

  public void SetVendor(string value) => this.vendor = value;

  public string GetEdition() => this.edition;

  public void SetEdition(string value) => this.edition = value;

  public string GetLocale() => this.locale;

  public void SetLocale(string value) => this.locale = value;

  public string GetCategory() => this.category;

  public void SetCategory(string value) => this.category = value;

  public string GetRemarks() => this.remarks;

  public void SetRemarks(string value) => this.remarks = value;
}
