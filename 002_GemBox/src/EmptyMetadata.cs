#nullable disable
using GemBox.Pdf.Content;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Text;

internal sealed class EmptyMetadata : MetadataBase
{
  public EmptyMetadata()
  {
  }

  private static readonly EmptyMetadata instance = new EmptyMetadata();

  public static EmptyMetadata GetInstance() => EmptyMetadata.instance;

  /// <summary>
  /// Name is null while the text getters return empty strings.
  /// </summary>
  public string Name => null;

  public string GetPrimaryText() => string.Empty;

  public string GetSecondaryText() => string.Empty;

  public string GetTertiaryText() => string.Empty;

  public bool IsEmpty() => false;

  public bool IsValid() => false;

  public IEnumerable<KeyValuePair<string, string>> Attributes
  {
    get => Array.Empty<KeyValuePair<string, string>>();
  }

  public IEnumerable<KeyValuePair<string, object>> Properties
  {
    get => Array.Empty<KeyValuePair<string, object>>();
  }

  public DateTime? ParseDate(string text, params string[] formats) => new DateTime?();

  public string FormatText(string text, params string[] formats) => string.Empty;
}
