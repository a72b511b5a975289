/*
 * Factory contract for rich text, format lookups, hyperlinks of a given LinkTargetKind, evaluators
 * and client anchors.
 */
using System.Runtime.CompilerServices;

internal interface CreationHelper
{
    RichTextValue CreateRichTextString(string text);

    IFormatLookup CreateDataFormat();

    foi CreateHyperlink(LinkTargetKind kind);

    CellValue CreateFormulaEvaluator();

    IClientAnchor CreateClientAnchor();
}
