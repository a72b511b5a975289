using System;
using System.Globalization;
using System.IO;
using System.Text;

/// <exclude/>
internal sealed class LatexWriter
{
    public LatexWriter(TextWriter writer)
    {
        this._writer = writer;
    }

    private readonly TextWriter _writer;
    /// <summary>
    /// Set by WriteCommand and WriteOption; the space WriteText then adds keeps text from merging
    /// into the command name or parameter.
    /// </summary>
    private bool _isControlWord;
    private readonly StringBuilder _stringBuilder = new StringBuilder();

    public void WriteBeginGroup()
    {
        _writer.Write(@"\par");
        _isControlWord = false;
    }

    public void WriteEndGroup()
    {
        _writer.Write(@"\line");
        _isControlWord = false;
    }

    public void WriteText(string text, bool replaceNonAscii)
    {
        if (_isControlWord)
            _stringBuilder.Append(' ');

        for (int length = text.Length, i = 0; i < length; i++)
        {
            char ch = text[i];
            if (ch <= 0x7F)
                WriteChar(ch);
            else if (replaceNonAscii)
                _stringBuilder.Append('?');
            else
            {
                if (_stringBuilder.Length > 0)
                {
                    _writer.Write(_stringBuilder.ToString());
                    _stringBuilder.Length = 0;
                }
                WriteUnicodeChar(ch);
            }
        }

        if (_stringBuilder.Length > 0)
        {
            _writer.Write(_stringBuilder.ToString());
            _stringBuilder.Length = 0;
            _isControlWord = false;
        }
    }

    public void WriteRaw(string text)
    {
        _writer.Write(text);
    }

    private void WriteChar(char ch)
    {
        switch (ch)
        {
            case '\\':
                _stringBuilder.Append(@"\\");
                break;
            case '{':
                _stringBuilder.Append(@"\{");
                break;
            case '}':
                _stringBuilder.Append(@"\}");
                break;
            case '\u00AD':
                _stringBuilder.Append(@"\-");
                break;
            default:
                _stringBuilder.Append(ch);
                break;
        }
    }

    private void WriteUnicodeChar(char ch)
    {
        WriteCommand("u", (ch > 0x7FFF) ? (ch - 0x10000) : ch);
        _writer.Write('?');
    }

    public void WriteByteValue(int value)
    {
        // Values above 0xFF throw; 10 is written as \'0A.
        if (value > 0xFF)
            throw new InvalidOperationException(ResourceStrings.GetString(-1864910390));

        _writer.Write(@"\'" + value.ToString("X2", CultureInfo.InvariantCulture));
        _isControlWord = false;
    }

    public void WriteTab()
    {
        _writer.Write(@"\{");
    }

    public void WriteBreakMark()
    {
        _writer.Write(@"\}");
        _isControlWord = false;
    }

    public void WriteLine()
    {
        _writer.WriteLine();
    }

    public void WriteCommand(string name)
    {
        WriteCommand(name, String.Empty);
    }

    public void WriteCommand(string name, int parameter)
    {
        WriteCommand(name, parameter.ToString(CultureInfo.InvariantCulture));
    }

    public void WriteCommand(string name, string parameter)
    {
        _writer.Write(@"\" + name + parameter);
        _isControlWord = true;
    }

    public void WriteOption(string name)
    {
        WriteOption(name, String.Empty);
    }

    public void WriteOption(string name, int parameter)
    {
        WriteOption(name, parameter.ToString(CultureInfo.InvariantCulture));
    }

    public void WriteOption(string name, string parameter)
    {
        _writer.Write(@"\*\" + name + parameter);
        _isControlWord = true;
    }

    /// <summary>
    /// Empty text returns false.
    /// </summary>
    public static bool ContainsNonAscii(string text)
    {
        for (int length = text.Length, i = 0; i < length; i++)
        {
            if (text[i] > '\x7F')
                return true;
        }

        return false;
    }
}
