namespace GemBox.Drawing
{
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO.Compression;


    /// <summary>
    /// _id returns by ref, so callers can read and change the identifier in place without copying
    /// it.
    /// </summary>
    internal interface IFontFamily : IEquatable<IFontFamily> {

        // Public properties.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ref GemBox.Drawing.Text.FontFamilyIdentifier _id {
            get;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        GemBox.Drawing.Text.CanonicalFontFamily _canonical {
            get;
            set;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _canonicalIsNull {
            get;
            set;
        }

        // Public properties.
        bool IsCanonical {
            get;
        }
    }
}
