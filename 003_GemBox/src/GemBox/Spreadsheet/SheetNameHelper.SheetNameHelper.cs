namespace GemBox.Spreadsheet;

using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using GemBox.Spreadsheet.ConditionalFormatting;


internal sealed class SheetNameHelper
{
    #region Methods

    /// <summary>
    /// Replaces invalid characters with a space; use the overload below to choose another
    /// replacement character.
    /// </summary>
    public static string SanitizeSheetName(string name)
    {
        return SanitizeSheetName(name, ' ');
    }
    
    /// <summary>
    /// Returns a name that can be used as a sheet name. It never throws: null and empty input get a
    /// fixed label, and longer names are cut to 31 characters.
    /// </summary>
    public static string SanitizeSheetName(string name, char invalidCharReplacement)
    {
        if (name == null)
            return StringTable.GetLabel(-535649525);
        if (name.Length < 1)
            return StringTable.GetLabel(-535810022);

        // Only the first 31 characters are kept. This matches the upper length limit that
        // ValidateSheetName enforces.
        int nameLength = Math.Min(31, name.Length);
        var newName = new StringBuilder(name.Substring(0, nameLength));

        // Each character is replaced in place, so the result always has the same length as the
        // truncated input.
        for (int i = 0; i < nameLength; i++)
        {
            switch (newName[i])
            {
                // Check if newName[i] is not an invalid character.
                case '\0':
                case '\x0003':
                case '*':
                case '/':
                case ':':
                case '?':
                case '[':
                case '\\':
                case ']':
                    newName[i] = invalidCharReplacement;
                    break;
                // An apostrophe is kept inside the name. It is replaced only at the first or last
                // position, which is what ValidateSheetName rejects.
                case '\'':
                    // Check if newName[i] is not an invalid character (only if it is first or last).
                    if (i == 0 || i == nameLength - 1)
                        newName[i] = invalidCharReplacement;
                    break;
            }
        }

        return newName.ToString();
    }
    
    /// <summary>
    /// Throws ArgumentException for null, for a length outside 1 to 31, for any of the characters *
    /// / : ? [ \ ], and for an apostrophe at either end.
    /// </summary>
    public static void ValidateSheetName(string name)
    {
        if (name == null)
            throw new ArgumentException(StringTable.GetLabel(-535810026));

        int nameLength = name.Length;
        if (nameLength < 1 || nameLength > 31)
            throw new ArgumentException(StringTable.GetLabel(-535809993) + name + StringTable.GetLabel(-535809959));

        // Characters are checked left to right, so the exception reports the first invalid
        // character and its zero-based index.
        for (int i = 0; i < nameLength; i++)
            // Check if name[i] is an invalid character.
            switch (name[i])
            {
                case '*':
                case '/':
                case ':':
                case '?':
                case '[':
                case '\\':
                case ']':
                    throw new ArgumentException(StringTable.GetLabel(-535809090) + name[i] + StringTable.GetLabel(-535809117) + i + StringTable.GetLabel(-535809076) + name + StringTable.GetLabel(-535606213));
            }
        
        // An apostrophe is not allowed as the first or the last character.
        if (name[0] == '\'' || name[nameLength - 1] == '\'')
            throw new ArgumentException(StringTable.GetLabel(-535692137) + name + StringTable.GetLabel(-535809036));
    }

    /// <summary>
    /// Only the three named Visibility values are accepted. Any other value cast to the enum
    /// throws.
    /// </summary>
    public static void ValidateVisibility(Visibility value)
    {
        switch (value)
        {
            case Visibility.Visible:
            case Visibility.Hidden:
            case Visibility.VeryHidden:
                //  All is fine.
                break;
            default:
                throw new ArgumentException(StringTable.GetLabel(-535809223) + value.ToString() + StringTable.GetLabel(-535809243));
        }
    }

    #endregion
}
