/*
 * Holds the graphics and text state used when building drawings: transform, line style, colours,
 * and text spacing, font and rise. Every setter goes through SetFieldValue, which throws once
 * Freeze has been called, so a frozen state can be shared and used as a hash key. Clone gives an
 * unfrozen copy to modify. Equality compares every field, arrays element by element and the font
 * by reference, and the hash is cached only while frozen.
 */
using System;
using System.Diagnostics;
using System.Drawing;

namespace External.Fixed.Content
{
	sealed class DrawingState : IEquatable<DrawingState>
	{
		/// <summary>
		/// Shared array instances, so code must not write into them or into arrays taken from a
		/// state.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly double[] EmptyArray = new double[0];

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly double[] SingleZeroArray = new double[1];

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly double[] TripleZeroArray = new double[3];

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly double[] QuadrupleZeroLastOneArray = new double[] { 0.0, 0.0, 0.0, 1.0 };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static DrawingState Default
		{
			get
			{
				var drawingState = new DrawingState();

				// Defaults: identity matrix, line width 1, miter limit 10, no dash, flatness 1,
				// 100 percent horizontal scale, knockout on. Both colour spaces use the same name
				// with one zero component.
				drawingState.matrix = Matrix.Identity;

				drawingState.lineWidth = 1.0;
				drawingState.lineCap = 0;
				drawingState.lineJoin = 0;
				drawingState.miterLimit = 10.0;
				drawingState.dashArray = EmptyArray;
				drawingState.dashPhase = 0.0;

				drawingState.renderingIntent = Class15.smethod_0(-1943182949);
				drawingState.flatness = 1.0;

				drawingState.colorSpaceStroking = Class15.smethod_0(-1943182914);
				drawingState.colorSpaceNonStroking = Class15.smethod_0(-1943182914);
				drawingState.colorStroking = SingleZeroArray;
				drawingState.colorNonStroking = SingleZeroArray;

				drawingState.textCharSpace = 0.0;
				drawingState.textWordSpace = 0;
				drawingState.textHorizontalScale = 100.0;
				drawingState.textLeading = 0.0;
				// The font stays null until set, so GetHashCodeInternal skips it.
				drawingState.textFont = default(Font);
				drawingState.textFontSize = 0;
				drawingState.textRenderMode = 0;
				drawingState.textRise = 0.0;
				drawingState.textKnockout = true;

				return drawingState;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool isFrozen;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int? hashCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Matrix matrix;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double lineWidth;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int lineCap;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int lineJoin;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double miterLimit;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double[] dashArray;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double dashPhase;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string renderingIntent = null;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double flatness;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string colorSpaceStroking;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string colorSpaceNonStroking;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double[] colorStroking;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double[] colorNonStroking;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double textCharSpace;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double textWordSpace;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double textHorizontalScale;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double textLeading;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Font textFont;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double textFontSize;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int textRenderMode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double textRise;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool textKnockout;

		public DrawingState()
		{
		}

		/// <summary>
		/// Copies values only. Arrays and the font are shared by reference, and the copy starts
		/// unfrozen with no cached hash.
		/// </summary>
		DrawingState(DrawingState drawingState)
		{
            this.matrix = drawingState.matrix;

            this.lineWidth = drawingState.lineWidth;
            this.lineCap = drawingState.lineCap;
            this.lineJoin = drawingState.lineJoin;
            this.miterLimit = drawingState.miterLimit;
            this.dashArray = drawingState.dashArray;
            this.dashPhase = drawingState.dashPhase;

            this.renderingIntent = drawingState.renderingIntent;
            this.flatness = drawingState.flatness;

            this.colorSpaceStroking = drawingState.colorSpaceStroking;
            this.colorSpaceNonStroking = drawingState.colorSpaceNonStroking;
            this.colorStroking = drawingState.colorStroking;
            this.colorNonStroking = drawingState.colorNonStroking;

            this.textCharSpace = drawingState.textCharSpace;
            this.textWordSpace = drawingState.textWordSpace;
            this.textHorizontalScale = drawingState.textHorizontalScale;
            this.textLeading = drawingState.textLeading;
            this.textFont = drawingState.textFont;
            this.textFontSize = drawingState.textFontSize;
            this.textRenderMode = drawingState.textRenderMode;
            this.textRise = drawingState.textRise;
			this.textKnockout = drawingState.textKnockout;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsFrozen
		{
			get { return this.isFrozen; }
		}

		//General Graphics state / Transformation Matrix
		public Matrix Transform
		{
            get { return this.matrix; }
            set { this.SetFieldValue(ref this.matrix, value); }
		}

		//General Graphics state / Line Width
		public double LineWidth
		{
            get { return this.lineWidth; }
            set { this.SetFieldValue(ref this.lineWidth, value); }
		}

		//General Graphics state / Line Cap
		public int LineCap
		{
            get { return this.lineCap; }
            set { this.SetFieldValue(ref this.lineCap, value); }
		}

		//General Graphics state / Line Join
		public int LineJoin
		{
            get { return this.lineJoin; }
            set { this.SetFieldValue(ref this.lineJoin, value); }
		}

		//General Graphics state / Miter Limit
		public double MiterLimit
		{
            get { return this.miterLimit; }
            set { this.SetFieldValue(ref this.miterLimit, value); }
		}

		//General Graphics state / Dash Pattern
		public double[] DashArray
		{
            // The getter returns the stored array itself, so in-place edits would bypass the
            // freeze check.
            get { return this.dashArray; }
            set
            {
				this.SetFieldValue(ref this.dashArray, value);
            }
		}

		//General Graphics state / Dash Pattern
		public double DashPhase
		{
            get { return this.dashPhase; }
            set
            {
				this.SetFieldValue(ref this.dashPhase, value);
            }
		}

		//General Graphics state / Rendering intent
		public string RenderingIntent
		{
            get { return this.renderingIntent; }
            set
            {
				this.SetFieldValue(ref this.renderingIntent, value);
            }
		}

		//General Graphics state / Flatness
		public double Flatness
		{
            get { return this.flatness; }
            set
            {
				this.SetFieldValue(ref this.flatness, value);
            }
		}

		//Colour space
		public string ColorSpaceStroking
		{
            get { return this.colorSpaceStroking; }
            set
            {
				this.SetFieldValue(ref this.colorSpaceStroking, value);
            }
		}

		//Colour space
		public string ColorSpaceNonStroking
		{
            get { return this.colorSpaceNonStroking; }
            set
            {
				this.SetFieldValue(ref this.colorSpaceNonStroking, value);
            }
		}

		//Colour
		public double[] ColorStroking
		{
            get { return this.colorStroking; }
            set
            {
				this.SetFieldValue(ref this.colorStroking, value);
            }
		}

		//Colour
		public double[] ColorNonStroking
		{
            get { return this.colorNonStroking; }
            set
            {
				this.SetFieldValue(ref this.colorNonStroking, value);
			}
		}

		//Text state / Character spacing
		public double TextCharSpace
		{
            get { return this.textCharSpace; }
            set
            {
				this.SetFieldValue(ref this.textCharSpace, value);
			}
		}

		//Text state / Word spacing
		public double TextWordSpace
		{
            get { return this.textWordSpace; }
            set
            {
				this.SetFieldValue(ref this.textWordSpace, value);
			}
		}

		//Text state / Horizontal scaling
		public double TextHorizontalScale
		{
            get { return this.textHorizontalScale; }
            set
            {
				this.SetFieldValue(ref this.textHorizontalScale, value);
			}
		}

		//Text state / Leading
		public double TextLeading
		{
            get { return this.textLeading; }
            set
            {
				this.SetFieldValue(ref this.textLeading, value);
			}
		}

		//Text state / Font
		public Font TextFont
		{
            get { return this.textFont; }
            set
            {
				this.SetFieldValue(ref this.textFont, value);
			}
		}

		//Text state / Font size
		public double TextFontSize
		{
            get { return this.textFontSize; }
            set
            {
				this.SetFieldValue(ref this.textFontSize, value);
			}
		}

		//Text state / Text rendering mode
		public int TextRenderMode
		{
            get { return this.textRenderMode; }
            set
            {
                this.SetFieldValue(ref this.textRenderMode, value);
			}
		}

		//Text state / Text rise
		public double TextRise
		{
            get { return this.textRise; }
            set
            {
                this.SetFieldValue(ref this.textRise, value);
			}
		}

		//Text state / Text knockout
		public bool TextKnockout
		{
            get { return this.textKnockout; }
            set
            {
                this.SetFieldValue(ref this.textKnockout, value);
			}
		}

		/// <summary>
		/// Font and stroke colours fall back to opaque black for an unknown colour space, while
		/// fill colour returns null.
		/// </summary>
		public int? ToFontColor()
		{
			return ToColor(this.colorSpaceNonStroking, this.colorNonStroking, true);
		}

		public int? ToStrokeColor()
		{
			return ToColor(this.colorSpaceStroking, this.colorStroking, true);
		}

		public int? ToFillColor()
		{
			return ToColor(this.colorSpaceNonStroking, this.colorNonStroking, false);
		}

		/// <summary>
		/// Packs the colour into a 32-bit ARGB value with alpha 255. Components are expected in 0
		/// to 1, and indexing throws if the array is shorter than the branch needs.
		/// </summary>
		static int? ToColor(string colorSpace, double[] color, bool forceBlack)
		{
			byte r, g, b;

            if (colorSpace == Class15.smethod_0(-1943183281))
            {
                // Three components, each scaled to 0 to 255. Example: 0.5 gives Math.Round(127.5)
                // = 128, since the tie rounds to even.
                r = (byte)Math.Round(color[0] * 255.0);
                g = (byte)Math.Round(color[1] * 255.0);
                b = (byte)Math.Round(color[2] * 255.0);
            }
            else if (colorSpace == Class15.smethod_0(-1943182914))
            {
                // One component, copied into all three channels.
                r = g = b = (byte)Math.Round(color[0] * 255.0);
            }
            else if (colorSpace == Class15.smethod_0(-1943183265))
            {
                // Four components, with the fourth added to each of the first three and capped at
                // 1. Example: 0.2 and 0.3 give 255 * 0.5 = 127.5, which rounds to 128.
                r = (byte)Math.Round(255 * (1.0 - Math.Min(1.0, color[0] + color[3])));
                g = (byte)Math.Round(255 * (1.0 - Math.Min(1.0, color[1] + color[3])));
                b = (byte)Math.Round(255 * (1.0 - Math.Min(1.0, color[2] + color[3])));
            }
            else
            {
                if (!forceBlack)
                    return null;

                r = g = b = 0;
            }

			// unchecked lets the 0xFF alpha sit in the sign bit, so opaque colours are negative
			// ints.
			return unchecked((int)(0xFF << 24) | r << 16 | g << 8 | b);
		}

		/// <summary>
		/// Freezing makes the state read-only and enables hash caching in GetHashCode.
		/// </summary>
		public void Freeze()
		{
			this.isFrozen = true;
		}

		/// <summary>
		/// A clone of a frozen state is unfrozen, so it is the way to derive a changed state.
		/// </summary>
		public DrawingState Clone()
		{
			return new DrawingState(this);
		}

		void SetFieldValue<T>(ref T field, T value)
		{
			// The message is a literal, unlike the Class15 lookups used elsewhere.
			if (this.isFrozen)
				throw new InvalidOperationException("The state is frozen and cannot be modified.");
			field = value;
		}

        #region IEquatable Members

        public bool Equals(DrawingState other)
		{
			if (other == null)
				return false;
			if (object.ReferenceEquals(this, other))
				return true;

            // Arrays compare by content, but the font compares by reference, so two equal-looking
            // Font objects make states unequal.
            return (this.matrix == other.matrix &&
                this.lineWidth == other.lineWidth &&
                this.lineCap == other.lineCap &&
                this.lineJoin == other.lineJoin &&
                this.miterLimit == other.miterLimit &&
                ArrayEquals(this.dashArray, other.dashArray) &&
                this.dashPhase == other.dashPhase &&
                this.renderingIntent == other.renderingIntent &&
                this.colorSpaceStroking == other.colorSpaceStroking &&
                this.colorSpaceNonStroking == other.colorSpaceNonStroking &&
                ArrayEquals(this.colorStroking, other.colorStroking) &&
                ArrayEquals(this.colorNonStroking, other.colorNonStroking) &&
                this.flatness == other.flatness &&
                this.textCharSpace == other.textCharSpace &&
                this.textWordSpace == other.textWordSpace &&
                this.textHorizontalScale == other.textHorizontalScale &&
                this.textLeading == other.textLeading &&
                object.ReferenceEquals(this.textFont, other.textFont) &&
                this.textFontSize == other.textFontSize &&
                this.textRenderMode == other.textRenderMode &&
                this.textRise == other.textRise &&
				this.textKnockout == other.textKnockout);
		}

        public override bool Equals(object obj)
        {
            return this.Equals(obj as DrawingState);
        }

        public override int GetHashCode()
		{
            // A cached hash is safe only while frozen, since fields can no longer change. Unfrozen
            // states recompute on every call.
            if (this.isFrozen)
                return this.hashCode ?? (int)(this.hashCode = this.GetHashCodeInternal());

			return this.GetHashCodeInternal();
		}

		int GetHashCodeInternal()
		{
            // 527 is 17 * 31, so the next line continues the usual seed-and-multiply scheme.
            int hash = 17;

            hash = 527 + this.matrix.GetHashCode();

            hash = hash * 31 + this.lineWidth.GetHashCode();
            hash = hash * 31 + this.lineCap.GetHashCode();
            hash = hash * 31 + this.lineJoin.GetHashCode();
            hash = hash * 31 + this.miterLimit.GetHashCode();
            // Null references contribute nothing rather than throwing.
            if (this.dashArray != null)
                hash = hash * 31 + ArrayHashCode(this.dashArray);
            hash = hash * 31 + this.dashPhase.GetHashCode();
            if (this.renderingIntent != null)
                hash = hash * 31 + this.renderingIntent.GetHashCode();
            hash = hash * 31 + this.flatness.GetHashCode();
            if (this.colorSpaceStroking != null)
                hash = hash * 31 + this.colorSpaceStroking.GetHashCode();
            if (this.colorSpaceNonStroking != null)
                hash = hash * 31 + this.colorSpaceNonStroking.GetHashCode();
            if (this.colorStroking != null)
                hash = hash * 31 + ArrayHashCode(this.colorStroking);
            if (this.colorNonStroking != null)
                hash = hash * 31 + ArrayHashCode(this.colorNonStroking);

            hash = hash * 31 + this.textCharSpace.GetHashCode();
            hash = hash * 31 + this.textWordSpace.GetHashCode();
            hash = hash * 31 + this.textHorizontalScale.GetHashCode();
            hash = hash * 31 + this.textLeading.GetHashCode();
            if (this.textFont != null)
                hash = hash * 31 + this.textFont.GetHashCode();
            hash = hash * 31 + this.textFontSize.GetHashCode();
            hash = hash * 31 + this.textRenderMode.GetHashCode();
            hash = hash * 31 + this.textRise.GetHashCode();
			hash = hash * 31 + this.textKnockout.GetHashCode();

			return hash;
		}

		static bool ArrayEquals(double[] a, double[] b)
		{
			// Reference equality covers the same array and both null, and also makes shared
			// constants like SingleZeroArray compare fast.
			if (a == b)
				return true;

			if (a == null || b == null)
				return false;

			int length = a.Length;
			if (length != b.Length)
				return false;

			for (int i = 0; i < length; i++)
				if (a[i] != b[i])
					return false;
			return true;
		}

		/// <summary>
		/// Order-sensitive: {1, 0} and {0, 1} hash differently, matching the element-by-element
		/// ArrayEquals.
		/// </summary>
		static int ArrayHashCode(double[] a)
		{
			int hash = 17;

			for (int i = 0; i < a.Length; i++)
				hash = hash * 31 + a[i].GetHashCode();

			return hash;
		}

        #endregion
    }
}
