/// <summary>
/// Cell comment contract with settable visibility, row, column, author and rich text, plus a
/// read-only client anchor.
/// </summary>
internal interface ICellComment {
  bool Visible {
    get;
    set;
  }

  int Row {
    get;
    set;
  }

  int Column {
    get;
    set;
  }

  string Author {
    get;
    set;
  }

  RichTextValue String {
    get;
    set;
  }

  IClientAnchor ClientAnchor {
    get;
  }
}
