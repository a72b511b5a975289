/*
 * Presents an underlying text reader with each "<br>" turned into "<br/>", so an XML parser
 * accepts unclosed line-break tags in VML drawing markup.
 */
namespace GemBox.Spreadsheet
{
    using System;
    using System.IO;

    /// <summary>
    /// Escapes <c>&lt;br&gt;</c> tags without <c>&lt;/br&gt;</c> counterpart.
    /// http://connect.microsoft.com/VisualStudio/feedback/details/392402/bug-in-the-xml-reader
    /// </summary>
    internal sealed class VmlDrawingReader : TextReader
    {
        private readonly TextReader reader;
        /// <summary>
        /// Holds the characters of "&lt;br" matched so far by earlier Read calls, or null when no
        /// partial match is pending.
        /// </summary>
        private string prefix;

        public VmlDrawingReader(TextReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            this.reader = reader;
        }

        public override int Peek()
        {
            int ch = reader.Peek();

            // Peek must agree with the next Read, so it reports the injected '/' without changing
            // any state.
            if (prefix == "<br" && ch == '>')
                return '/';

            return ch;
        }

        public override int Read()
        {
            int ch = reader.Peek();

            // The '>' is only peeked, not consumed, so after this '/' the next call returns the
            // real '>'.
            if (prefix == "<br" && ch == '>')
            {
                prefix = null;
                return '/';
            }

            if (prefix == null && ch == '<')
            {
                prefix = "<";
            }
            else if (prefix == "<" && ch == 'b')
            {
                prefix = "<b";
            }
            else if (prefix == "<b" && ch == 'r')
            {
                prefix = "<br";
            }
            else
            {
                prefix = null;
            }

            return reader.Read();
        }
    }
}
