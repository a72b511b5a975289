internal interface ITableContainer : global::System.Collections.IEnumerable
{
    GemBox.Presentation.Tables.Table Table { get; }
}
