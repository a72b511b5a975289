using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GemBox.Pdf.Content;

#nullable disable annotations

namespace GemBox.Pdf.Html
{
    /// <summary>
    /// Defines an exception that is thrown by <see cref="T:GemBox.Pdf.Html.HtmlConverter" />.
    /// </summary>
    public sealed class ChromeRenderingException : Exception
    {
        internal ChromeRenderingException(string message) :
            base(message)
        {
        }
    }
}
