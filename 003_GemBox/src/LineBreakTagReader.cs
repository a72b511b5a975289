/*
 * Reads the whole input up front and rewrites it with a regular expression. The result is then
 * served through a state machine that follows '<', 'b', 'r'. When '>' comes next after that
 * sequence, '/' is returned first, so "<br>" reads as "<br/>". Peek reports the same inserted '/'
 * without changing state.
 */
using System.IO;
using System.Text.RegularExpressions;

internal sealed class LineBreakTagReader : TextReader
{
    private readonly TextReader reader;
    private string state;

    public LineBreakTagReader(TextReader reader)
    {
        // Construction consumes the wrapped reader to its end, and it is never read again.
        ArgumentGuard.ThrowIfNull(reader, StringTable.GetLabel(-535505642));
        string text = reader.ReadToEnd();
        text = Regex.Replace(text, StringTable.GetLabel(-535073323), StringTable.GetLabel(-535073303));
        this.reader = new StringReader(text);
    }

    public override int Peek()
    {
        int next = reader.Peek();
        if (!(state == StringTable.GetLabel(-535073512)) || next != '>')
        {
            return next;
        }

        return '/';
    }

    public override int Read()
    {
        int next = reader.Peek();
        if (state == StringTable.GetLabel(-535073512) && next == '>')
        {
            // The '/' is returned without consuming the '>', so the next Read yields the '>'
            // itself.
            state = null;
            return '/';
        }

        if (state == null && next == '<')
        {
            state = StringTable.GetLabel(-535704703);
        }
        else if (state == StringTable.GetLabel(-535704703) && next == 'b')
        {
            state = StringTable.GetLabel(-535073518);
        }
        else if (state == StringTable.GetLabel(-535073518) && next == 'r')
        {
            state = StringTable.GetLabel(-535073512);
        }
        else
        {
            // Any other character resets the state, so "<BR>" or "<br >" passes through unchanged.
            state = null;
        }

        return reader.Read();
    }
}
