/*
 * Maps system color names, as produced by nameof on Drawing.SystemColors members, to the fixed
 * ARGB values kept in this table. Lookup uses the dictionary's default string comparison, so a
 * name must match exactly, including case.
 */
using System.Collections.Generic;
using External.Rendering.DocumentObjectModel;

namespace GemBox.DrawingML
{
    internal static class SystemColors
    {
        /// <summary>
        /// Values are stored as uint because entries with a high alpha byte exceed int.MaxValue.
        /// Each key is just the member name that nameof yields, so renaming a member changes its
        /// key.
        /// </summary>
        private static readonly IDictionary<string, uint> defaultArgbs = new Dictionary<string, uint>
        {
            //https://docs.microsoft.com/en-us/dotnet/api/system.drawing.systemcolors

            { nameof(Drawing.SystemColors.ControlDarkDark), 4285098345 },
            { nameof(Drawing.SystemColors.ControlLight), 4293125091 },

            { nameof(Drawing.SystemColors.ActiveBorder), 4290032820 },
            { nameof(Drawing.SystemColors.ActiveCaption), 4288263377 },
            { nameof(Drawing.SystemColors.AppWorkspace), 4289440683 },
            { nameof(Drawing.SystemColors.Desktop), 4278190080 },
            { nameof(Drawing.SystemColors.ButtonFace), 4293980400 },
            { nameof(Drawing.SystemColors.ButtonHighlight), 4294967295 },
            { nameof(Drawing.SystemColors.ButtonShadow), 4288716960 },
            { nameof(Drawing.SystemColors.ControlText), 4278190080 },
            { nameof(Drawing.SystemColors.ActiveCaptionText), 4278190080 },
            { nameof(Drawing.SystemColors.GradientActiveCaption), 4290367978 },
            { nameof(Drawing.SystemColors.GradientInactiveCaption), 4292338930 },
            { nameof(Drawing.SystemColors.GrayText), 4285361517 },
            { nameof(Drawing.SystemColors.Highlight), 4281571839 },
            { nameof(Drawing.SystemColors.HighlightText), 4294967295 },
            { nameof(Drawing.SystemColors.HotTrack), 4278216396 },
            { nameof(Drawing.SystemColors.InactiveBorder), 4294244348 },
            { nameof(Drawing.SystemColors.InactiveCaption), 4290760155 },
            { nameof(Drawing.SystemColors.InactiveCaptionText), 4282601044 },
            { nameof(Drawing.SystemColors.Info), 4294967265 },
            { nameof(Drawing.SystemColors.InfoText), 4278190080 },
            { nameof(Drawing.SystemColors.Menu), 4293980400 },
            { nameof(Drawing.SystemColors.MenuBar), 4293980400 },
            { nameof(Drawing.SystemColors.MenuHighlight), 4281571839 },
            { nameof(Drawing.SystemColors.MenuText), 4278190080 },
            { nameof(Drawing.SystemColors.ScrollBar), 4291348680 },
            { nameof(Drawing.SystemColors.Window), 4294967295 },
            { nameof(Drawing.SystemColors.WindowFrame), 4284769380 },
            { nameof(Drawing.SystemColors.WindowText), 4278190080 },
        };

        /// <summary>
        /// The cast to int reinterprets the 32 bits in the default unchecked context, so those
        /// large values come back negative. A name not in the table gives 0, and a null name makes
        /// TryGetValue throw ArgumentNullException.
        /// </summary>
        public static int GetArgb(string systemColorName)
        {
            return defaultArgbs.TryGetValue(systemColorName, out uint argb) ? (int)argb : 0;
        }
    }
}
