/*
 * Parses a field instruction into a heading label, a reference, an outline level and a break flag.
 * The first parsed element must be a control word, and its trimmed value becomes the label. If it
 * is not a control word, parsing stops at once, leaving level 1 and no label. Each later element
 * is matched by name against three resource strings and sets one property. Elements with any other
 * name are ignored.
 */
using System;
using System.Globalization;
using GemBox.Document;

internal sealed class HeadingLineParser
{
    private string label;
    private string reference;

    private OutlineLevel level;
    private bool hasBreak;

    public HeadingLineParser(string a)
    {
        SetLevel(OutlineLevel.Level1);

        bool isFirst = true;
        foreach (var element in FieldInstruction.Parse(a))
        {
            if (isFirst)
            {
                if (element.GetElementType() != FieldInstruction.ElementType.ControlWord)
                    return;

                SetLabel(element.GetValue().Trim());
                isFirst = false;
            }
            else
            {
                string name = element.GetName();

                // Presence alone sets the flag; any value is ignored.
                if (name == ResourceStrings.GetString(-1865225401))
                {
                    SetHasBreak(true);
                }
                else if (name == ResourceStrings.GetString(-1865223057))
                {
                    // An empty value leaves the reference unchanged, so the last non-empty value
                    // wins.
                    if (!string.IsNullOrEmpty(element.GetValue()))
                        SetReference(element.GetValue());
                }
                else if (name == ResourceStrings.GetString(-1865225443))
                {
                    if (!string.IsNullOrEmpty(element.GetValue()))
                    {
                        // Only the first character is read, so "3x" gives level 3.
                        // NumberStyles.None rejects a sign, and a non-digit throws instead of
                        // being ignored.
                        if (int.TryParse(element.GetValue()[0].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out int parsed))
                        {
                            SetLevel((OutlineLevel)parsed);
                        }
                        else
                        {
                            throw new ArgumentException(ResourceStrings.GetString(-1865338622));
                        }
                    }
                }
            }
        }
    }

    public string GetLabel() => label;

    private void SetLabel(string a) => label = a;

    public string GetReference() => reference;

    private void SetReference(string a) => reference = a;

    public OutlineLevel GetLevel() => level;

    private void SetLevel(OutlineLevel a) => level = a;

    public bool GetHasBreak() => hasBreak;

    private void SetHasBreak(bool a) => hasBreak = a;
}
