/*
 * Tracks the graphics and text state while a page content stream is interpreted, and resolves
 * names against the page's resource dictionary. Every state property reads from the current
 * DrawingState and writes through GetWritableState, which clones the state first when it is
 * frozen, so an instance handed out earlier keeps its values. PushState and PopState save and
 * restore that state around nested groups, while the two text matrices live outside it and are
 * never saved or restored. Fonts and images are looked up once per resource name, built through
 * the PdfFixedContext, and cached for the life of this context.
 */
namespace External.Pdf.Fixed.Content
{
    using External.Fixed.Content;
    using System.Collections.Generic;

    internal sealed class PdfContentContext
    {
        /// <summary>
        /// Receives the font, image, state-caching and marked-drawing requests; this class forwards
        /// to it rather than building those objects itself.
        /// </summary>
        private readonly PdfFixedContext fixedContext;
        /// <summary>
        /// Page resource dictionary; the Font, XObject, Properties and ExtGState subdictionaries
        /// are read from it by name.
        /// </summary>
        private readonly Dictionary resources;
        /// <summary>
        /// Kept outside DrawingState along with textTransform, so PushState and PopState leave both
        /// text matrices untouched.
        /// </summary>
        private Matrix textLineTransform;
        private Matrix textTransform;
        /// <summary>
        /// Per-name caches: a repeated resource name returns the same Font or Image object instead
        /// of building it again.
        /// </summary>
        private readonly IDictionary<string, Font> fonts =
            new Dictionary<string, Font>();
        private readonly IDictionary<string, Image> images =
            new Dictionary<string, Image>();
        /// <summary>
        /// States saved by PushState, restored in last-in, first-out order.
        /// </summary>
        private readonly Stack<DrawingState> stateStack =
            new Stack<DrawingState>();
        /// <summary>
        /// Current state; once frozen it is never changed in place, and the next property write
        /// replaces it with a clone.
        /// </summary>
        private DrawingState state =
            DrawingState.Default;

        public PdfContentContext(int? rotation,
            double height, PdfFixedContext fixedContext,
            Dictionary resources)
        {
            int? pageRotation = rotation;

            // Only an explicit rotation of exactly 90 changes the starting transform; null, 0, 180
            // and 270 all keep the default.
            if ((pageRotation.GetValueOrDefault() == 90) && pageRotation.HasValue)
            {
                // Quarter-turn rotation combined with a shift of minus the page height, written
                // straight onto the starting state before any push.
                state.Transform = new Matrix(0.0, -1.0, 1.0, 0.0, 0.0,
                    -height);
            }

            this.fixedContext = fixedContext;
            this.resources = resources;

            // Both text matrices start as identity whatever the rotation; the rotation affects
            // only Transform.
            TextLineTransform = TextTransform = Matrix.Identity;
        }

        public Matrix TextLineTransform
        {
            get { return textLineTransform; }
            set { textLineTransform = value; }
        }

        public Matrix TextTransform
        {
            get { return textTransform; }
            set { textTransform = value; }
        }

        /// <summary>
        /// Copy-on-write: a frozen state is swapped for its clone before any change, so whoever
        /// holds the frozen instance never sees the write. Every property setter below goes through
        /// here.
        /// </summary>
        private DrawingState GetWritableState()
        {
            if (state.IsFrozen)
            {
                state = state.Clone();
            }

            return state;
        }

        public Matrix Transform
        {
            get { return state.Transform; }
            set { GetWritableState().Transform = value; }
        }

        public double LineWidth
        {
            get { return state.LineWidth; }
            set { GetWritableState().LineWidth = value; }
        }

        public int LineCap
        {
            get { return state.LineCap; }
            set { GetWritableState().LineCap = value; }
        }

        public int LineJoin
        {
            get { return state.LineJoin; }
            set { GetWritableState().LineJoin = value; }
        }

        public double MiterLimit
        {
            get { return state.MiterLimit; }
            set { GetWritableState().MiterLimit = value; }
        }

        public double[] DashArray
        {
            get { return state.DashArray; }
            set { GetWritableState().DashArray = value; }
        }

        public double DashPhase
        {
            get { return state.DashPhase; }
            set { GetWritableState().DashPhase = value; }
        }

        public string RenderingIntent
        {
            get { return state.RenderingIntent; }
            set { GetWritableState().RenderingIntent = value; }
        }

        public double Flatness
        {
            get { return state.Flatness; }
            set { GetWritableState().Flatness = value; }
        }

        public string ColorSpaceStroking
        {
            get { return state.ColorSpaceStroking; }
            set { GetWritableState().ColorSpaceStroking = value; }
        }

        public string ColorSpaceNonStroking
        {
            get { return state.ColorSpaceNonStroking; }
            set { GetWritableState().ColorSpaceNonStroking = value; }
        }

        public double[] ColorStroking
        {
            get { return state.ColorStroking; }
            set { GetWritableState().ColorStroking = value; }
        }

        public double[] ColorNonStroking
        {
            get { return state.ColorNonStroking; }
            set { GetWritableState().ColorNonStroking = value; }
        }

        public double TextCharSpace
        {
            get { return state.TextCharSpace; }
            set { GetWritableState().TextCharSpace = value; }
        }

        public double TextWordSpace
        {
            get { return state.TextWordSpace; }
            set { GetWritableState().TextWordSpace = value; }
        }

        public double TextHorizontalScale
        {
            get { return state.TextHorizontalScale; }
            set { GetWritableState().TextHorizontalScale = value; }
        }

        public double TextLeading
        {
            get { return state.TextLeading; }
            set { GetWritableState().TextLeading = value; }
        }

        public Font TextFont
        {
            get { return state.TextFont; }
            set { GetWritableState().TextFont = value; }
        }

        public double TextFontSize
        {
            get { return state.TextFontSize; }
            set { GetWritableState().TextFontSize = value; }
        }

        public int TextRenderMode
        {
            get { return state.TextRenderMode; }
            set { GetWritableState().TextRenderMode = value; }
        }

        public double TextRise
        {
            get { return state.TextRise; }
            set { GetWritableState().TextRise = value; }
        }

        public bool TextKnockout
        {
            get { return state.TextKnockout; }
            set { GetWritableState().TextKnockout = value; }
        }

        public string GetDeviceColorSpace(string name)
        {
            return ColorConverter.GetDeviceColorSpace(name, resources);
        }

        /// <summary>
        /// Returns what PdfFixedContext.CacheState gives back for the current state, not
        /// necessarily the state object itself.
        /// </summary>
        public DrawingState GetState()
        {
            return fixedContext.CacheState(state);
        }

        /// <summary>
        /// The pushed instance stays as it was and drawing continues on a clone; for example, push,
        /// set LineWidth to 2, then pop, and the earlier width is back.
        /// </summary>
        public void PushState()
        {
            stateStack.Push(state);
            state = state.Clone();
        }

        /// <summary>
        /// An unmatched pop is ignored and the current state stays as it is, so unbalanced restores
        /// in the stream do not throw.
        /// </summary>
        public void PopState()
        {
            if (stateStack.Count > 0)
            {
                state = stateStack.Pop();
            }
        }

        /// <summary>
        /// On first use of a name the entry is read from the resources' Font subdictionary and
        /// built; later calls return the cached font. Checking TryGetValue before Add keeps Add
        /// from throwing on a repeated name.
        /// </summary>
        public Font GetFont(string name)
        {
            Font font;

            if (!fonts.TryGetValue(name, out font))
            {
                fonts.Add(name,
                    font = GetFont(resources.GetDictionary(
                    "Font").GetDictionary(name)));
            }

            return font;
        }

        /// <summary>
        /// Fonts given as a dictionary, such as the one in an ExtGState Font entry, skip the name
        /// cache and go straight to the fixed context.
        /// </summary>
        public Font GetFont(Dictionary fontDictionary)
        {
            return fixedContext.GetFont(fontDictionary);
        }

        /// <summary>
        /// Same cache-by-name pattern as GetFont, reading from the XObject subdictionary and
        /// building through LoadImage.
        /// </summary>
        public Image GetImage(string name)
        {
            Image image;

            if (!images.TryGetValue(name, out image))
            {
                images.Add(name, image = LoadImage(resources
                    .GetDictionary("XObject").GetDictionary(name)));
            }

            return image;
        }

        private Image LoadImage(Dictionary imageDictionary)
        {
            return fixedContext.GetImage(imageDictionary);
        }

        /// <summary>
        /// Marked-content properties come either as an inline dictionary, returned as is, or as a
        /// name looked up in the Properties resources; any other value, including null, yields
        /// null.
        /// </summary>
        public Dictionary GetMarkedProperties(object properties)
        {
            Dictionary dictionary = properties as Dictionary;
            if (dictionary != null)
            {
                return dictionary;
            }

            string name = properties as string;
            if (name != null)
            {
                return resources
                    .GetDictionary("Properties").GetDictionary(name);
            }

            return null;
        }

        public void AddMarkedGroup(int id, MarkedDrawing markedDrawing)
        {
            fixedContext.AddMarkedDrawing(id, markedDrawing);
        }

        /// <summary>
        /// Applies the named ExtGState entry by assigning the matching properties, so each change
        /// goes through copy-on-write; keys not listed in the switch are ignored.
        /// </summary>
        public void UpdateDrawingState(string name)
        {
            foreach (DictionaryEntry entry in
                resources.GetDictionary("ExtGState").GetDictionary(name))
            {
                string key = entry.Key;

                switch (key)
                {
                    case "M":
                        MiterLimit = PdfContentConvert.ToNumber(entry.Value);
                        break;

                    case "TK":
                        TextKnockout = PdfContentConvert.ToBoolean(entry.Value);
                        break;

                    case "LW":
                        LineWidth = PdfContentConvert.ToNumber(entry.Value);
                        break;

                    case "LC":
                        LineCap = PdfContentConvert.ToInteger(entry.Value);
                        break;

                    case "LJ":
                        LineJoin = PdfContentConvert.ToInteger(entry.Value);
                        break;

                    case "RI":
                        RenderingIntent = PdfContentConvert.ToString(entry.Value);
                        break;

                    case "FL":
                        Flatness = PdfContentConvert.ToNumber(entry.Value);
                        break;

                    // The dash entry is a two-element array of dash lengths, then phase; for
                    // example [[3 2] 0] sets DashArray to {3, 2} and DashPhase to 0.
                    case "D":
                        {
                            Array values = (Array)entry.Value;
                            DashArray = PdfContentConvert.ToNumberArray(values[0]);
                            DashPhase = PdfContentConvert.ToNumber(values[1]);
                        }
                        break;

                    // The font entry is a font dictionary followed by a size; the font is built
                    // from that dictionary, not looked up by resource name.
                    case "Font":
                        {
                            Array values = (Array)entry.Value;
                            TextFont = GetFont((Dictionary)values[0]);
                            TextFontSize = PdfContentConvert.ToNumber(values[1]);
                        }
                        break;
                }
            }
        }
    }
}
