namespace GemBox.Drawing
{
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO.Compression;


    internal interface ITypeface : IEquatable<ITypeface> {

        // Public properties.
        IFontFamily FontFamily {
            get;
        }
        GemBox.Drawing.Text.TypefaceAxes Axes {
            get;
        }
        IFontFamily FallbackFontFamily {
            get;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        GemBox.Drawing.Text.CanonicalTypeface _canonical {
            get;
            set;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _canonicalIsNull {
            get;
            set;
        }

        // Properties.
        bool IsCanonical {
            get;
        }
    }
}
