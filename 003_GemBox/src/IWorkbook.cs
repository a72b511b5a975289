using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// Sheets are addressed both by zero-based position and by name. SetSheetHidden takes either a
/// Visibility value or a raw integer.
/// </summary>
internal interface IWorkbook
{
    int ActiveSheetIndex { get; }

    int FirstVisibleTab { get; set; }

    void SetSheetOrder(string sheetName, int position);

    void SetSelectedTab(int index);

    void SetActiveSheet(int sheetIndex);

    string GetSheetName(int sheetIndex);

    void SetSheetName(int sheetIndex, string name);

    int GetSheetIndex(string name);

    int GetSheetIndex(RowSource sheet);

    RowSource CreateSheet();

    RowSource CreateSheet(string sheetName);

    RowSource CloneSheet(int sheetIndex);

    int NumberOfSheets { get; }

    RowSource GetSheetAt(int index);

    RowSource GetSheet(string name);

    void RemoveSheetAt(int index);

    IEnumerator GetEnumerator();

    void SetRepeatingRowsAndColumns(int sheetIndex, int startColumn, int endColumn, int startRow, int endRow);

    IFontProperties CreateFont();

    IFontProperties FindFont(short boldWeight, short color, short fontHeight, string name, bool italic, bool strikeout, ScriptPosition2 typeOffset, UnderlineStyle2 underline);

    short NumberOfFonts { get; }

    IFontProperties GetFontAt(short index);

    CellStyleRecord CreateCellStyle();

    short NumCellStyles { get; }

    CellStyleRecord GetCellStyleAt(short index);

    void Write(Stream stream);

    int NumberOfNames { get; }

    DefinedNameData GetName(string name);

    DefinedNameData GetNameAt(int nameIndex);

    DefinedNameData CreateName();

    int GetNameIndex(string name);

    void RemoveName(int index);

    void RemoveName(string name);

    int LinkExternalWorkbook(string name, IWorkbook workbook);

    void SetPrintArea(int sheetIndex, string reference);

    void SetPrintArea(int sheetIndex, int startColumn, int endColumn, int startRow, int endRow);

    string GetPrintArea(int sheetIndex);

    void RemovePrintArea(int sheetIndex);

    MissingCellPolicyKind MissingCellPolicy { get; set; }

    IFormatLookup CreateDataFormat();

    int AddPicture(byte[] pictureData, PictureFormat format);

    IList GetAllPictures();

    CreationHelper GetCreationHelper();

    bool IsHidden { get; set; }

    bool IsSheetHidden(int sheetIndex);

    bool IsSheetVeryHidden(int sheetIndex);

    void SetSheetHidden(int sheetIndex, Visibility visibility);

    void SetSheetHidden(int sheetIndex, int hidden);

    void AddToolPack(SourceProvider toolPack);

    void Close();
}
