using System;
using System.Diagnostics;

internal interface ExportContext2 {
    System.Collections.Generic.IDictionary<string, string> GetProperties();
    System.Collections.Generic.IList<FontKey4> GetItems();
    int GetCount();
    string ConvertElement(GemBox.Document.Content content, GemBox.Document.Element element);
    string Serialize(GemBox.Document.OleObject oleObject);
    void AppendBlocks(XmlContentWriter writer, GemBox.Document.BlockCollection blocks);
    string FormatValue(object value);
}
