using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Encapsulates gradient fill style.
	/// </summary>
	/// <preliminary/>
	/// <threadsafety static="true" instance="false"/>
	public sealed class GradientBrush : Brush
	{
		#region Constructors

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GradientFillInfo fillInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="GradientBrush"/> class.
		/// </summary>
		internal GradientBrush() : base(BrushKind.Gradient)
		{
		}

		internal GradientFillInfo GetFillData()
		{
			return fillInfo;
		}

		internal void SetFillData(GradientFillInfo fillInfo)
		{
			this.fillInfo = fillInfo;
		}

		#endregion Constructors

		#region Properties

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GradientBrushType type;
		/// <summary>
		/// Gets or sets the type of gradient style.
		/// The default value is <see cref="GradientBrushType.Linear"/>.
		/// </summary>
		public GradientBrushType GradientType
		{
			get { return this.type; }
			set { this.type = value; }
		}

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool rotateWithShape = true;
		/// <summary>
		/// Gets or sets a value indicating whether gradient rotates when shape is rotated.
		/// The default value is <c>true</c>.
		/// </summary>
		public bool RotateWithShape
		{
			get { return this.rotateWithShape; }
			set { this.rotateWithShape = value; }
		}

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double angle;
		/// <summary>
		/// Gets or sets the gradient angle.
		/// The default value is 0 degrees.
		/// </summary>
		/// <value>The gradient angle in degrees.</value>
		/// <remarks>
		/// In practice this specifies the angle from the x-axis of the vector along which the first stop-color is mapped to the last stop-color.
		/// The gradient angle is measured as an angle above the x-axis.
		/// Hence if the angle is 0 degrees, the gradient is assumed to run from left to right, north to south;
		/// a gradient angle of 30 degrees, the gradient runs from left to right, somewhat north of east to south of west.
		/// </remarks>
		public double Angle
		{
			get { return this.angle; }
			set { this.angle = value; }
		}

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool angleIsScaled;
		/// <summary>
		/// Gets or sets a value indicating whether the gradient angle is scaled by the current effective extents.
		/// The default value is <c>false</c>.
		/// </summary>
		public bool Scaled
		{
			get { return this.angleIsScaled; }
			set { this.angleIsScaled = value; }
		}

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GradientStopCollection gradientStops = new GradientStopCollection();
		/// <summary>
		/// Gets the collection of all gradient stops for gradient fill.
		/// </summary>
		public GradientStopCollection Stops
		{
			get { return this.gradientStops; }
		}
		private void SetStops(GradientStopCollection gradientStops)
		{
			this.gradientStops = gradientStops;
		}

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelativeRectangle fillRectangle;
		/// <summary>
		/// Gets or sets the fill rectangle of gradient style.
		/// The default value is <c>null</c>. <c>null</c> means that the whole shape will be filled with gradient.
		/// </summary>
		public RelativeRectangle FillRectangle
		{
			get { return this.fillRectangle; }
			set { this.fillRectangle = value; }
		}

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelativeRectangle tileRectangle;
		/// <summary>
		/// Gets or sets the tile rectangle of gradient style.
		/// The default value is <c>null</c>.
		/// </summary>
		public RelativeRectangle TileRectangle
		{
			get { return this.tileRectangle; }
			set { this.tileRectangle = value; }
		}

		#endregion Properties

		#region Methods
		internal override Brush Clone()
		{
			// MemberwiseClone shares reference fields, so the stop collection is replaced with a
			// fresh one; otherwise adding a stop to the clone would also change this brush.
			// FillRectangle, TileRectangle and the fill data object remain shared with the
			// original.
			var clone = (GradientBrush)MemberwiseClone();
			clone.SetStops(new GradientStopCollection());
			// GradientStop is an immutable struct, so copying the values is enough to make the
			// stops independent.
			foreach (GradientStop stop in Stops)
				clone.Stops.Add(stop);
			clone.ckfy(null);
			return clone;
		}
		#endregion Methods
	}

	/// <summary>
	/// Encapsulates the gradient stop and the position of the gradient stop.
	/// </summary>
	public readonly struct GradientStop : IEquatable<GradientStop>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GradientStop"/> structure.
		/// </summary>
		public GradientStop(double position, Color color)
		{
			this.position = position;
			this.color = color;
		}

		#region Properties
		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double position;
		/// <summary>
		/// Gets a number that specifies the location of the gradient stop.
		/// </summary>
		public double Position
		{
			get { return this.position; }
		}

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Color color;
		/// <summary>
		/// Gets the color of the gradient stop.
		/// </summary>
		public Color Color
		{
			get { return this.color; }
		}
		#endregion Properties

		#region Methods
		/// <exclude/>
		public override string ToString()
		{
			return String.Format((IFormatProvider)null, ResourceStrings.GetString(-1865334079), Position, Color);
		}

		/// <exclude/>
		public bool Equals(GradientStop other)
		{
			// Positions are compared with double.Equals, so NaN equals NaN here, unlike with the
			// == operator on doubles.
			return Position.Equals(other.Position) && Color.Equals(other.Color);
		}

		/// <exclude/>
		public override bool Equals(object obj)
		{
			if (obj is GradientStop)
			{
				GradientStop other = (GradientStop)obj;
				return Equals(other);
			}
			return false;
		}

		/// <exclude/>
		public override int GetHashCode()
		{
			// Hashes combine the same two fields that Equals compares, so equal stops produce
			// equal hashes.
			return HashCombiner.Of<int, int>(Position.GetHashCode(), Color.GetHashCode());
		}

		/// <exclude/>
		public static bool operator ==(GradientStop first, GradientStop second)
		{
			return first.Equals(second);
		}

		/// <exclude/>
		public static bool operator !=(GradientStop first, GradientStop second)
		{
			return !(first == second);
		}
		internal GradientStop Copy()
		{
			return new GradientStop(Position, Color);
		}

		#endregion Methods
	}

	/// <summary>
	/// Represents a collection of <see cref="GradientStop"/> objects that are used for gradient brush.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public class GradientStopCollection : IList<GradientStop>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IList<GradientStop> gradientStops = new List<GradientStop>();
		internal GradientStopCollection()
		{
		}

		/// <summary>
		/// Adds a new gradient stop to the collection.
		/// </summary>
		public GradientStop AddNew(double position, Color color)
		{
			// Appending goes through InsertNew at index Count, so AddNew and InsertNew share a
			// single construction path.
			return InsertNew(Count, position, color);
		}

		/// <summary>
		/// Inserts the gradient stop into specified position in collection.
		/// </summary>
		/// <returns>New instance of <see cref="GradientStop"/> class inserted to the collection.</returns>
		public GradientStop InsertNew(int index, double position, Color color)
		{
			GradientStop stop = new GradientStop(position, color);
			Insert(index, stop);
			return stop;
		}

		#region IList implementation

		/// <summary>
		/// Gets the count of gradient stops in the collection.
		/// </summary>
		public int Count
		{
			get { return this.gradientStops.Count; }
		}

		bool ICollection<GradientStop>.IsReadOnly
		{
			get { return this.gradientStops.IsReadOnly; }
		}

		/// <summary>
		/// Gets or sets the specified gradient stop from a collection by index.
		/// </summary>
		public GradientStop this[int index]
		{
			get { return this.gradientStops[index]; }
			set { this.gradientStops[index] = value; }
		}

		/// <summary>
		/// Inserts the gradient stop in the specified position.
		/// </summary>
		public void Insert(int index, GradientStop item)
		{
			this.gradientStops.Insert(index, item);
		}

		/// <exclude/>
		public void Add(GradientStop item)
		{
			this.gradientStops.Add(item);
		}

		/// <exclude/>
		public void RemoveAt(int index)
		{
			this.gradientStops.RemoveAt(index);
		}

		/// <exclude/>
		public bool Contains(GradientStop item)
		{
			return this.gradientStops.Contains(item);
		}

		/// <exclude/>
		public int IndexOf(GradientStop item)
		{
			return this.gradientStops.IndexOf(item);
		}

		/// <exclude/>
		public bool Remove(GradientStop item)
		{
			return this.gradientStops.Remove(item);
		}

		/// <exclude/>
		public void Clear()
		{
			this.gradientStops.Clear();
		}

		/// <exclude/>
		public IEnumerator<GradientStop> GetEnumerator()
		{
			return this.gradientStops.GetEnumerator();
		}

		void ICollection<GradientStop>.CopyTo(GradientStop[] array, int arrayIndex)
		{
			this.gradientStops.CopyTo(array, arrayIndex);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.gradientStops.GetEnumerator();
		}

		#endregion IList implementation
	}

	/// <summary>
	/// Encapsulates fill using color or pattern with a background color.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public class PatternBrush : Brush
	{
		#region Constructors

		internal PatternBrush(PatternBrushType patternType, Color foreColor, Color backColor) : this((PatternBrushType?)patternType, null, foreColor, backColor)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternBrush"/> class using the specified alfa matrix, foreground and background color.
		/// </summary>
		internal PatternBrush(bool[,] alphaMatrix, Color foreColor, Color backColor) : this(null, alphaMatrix, foreColor, backColor)
		{
		}

		/// <summary>
		/// The image is decoded once at construction; the brush keeps only the resulting matrix,
		/// not the content.
		/// </summary>
		internal PatternBrush(Content contentWithAlphaMatrix, Color foreColor, Color backColor) : this(null, GetAlphaMatrix(contentWithAlphaMatrix), foreColor, backColor)
		{
		}

		private PatternBrush(PatternBrushType? patternType, bool[,] alphaMatrix, Color foreColor, Color backColor) : base(BrushKind.Pattern)
		{
			this.patternType = patternType;
			this.alphaMatrix = alphaMatrix;
			this.ForegroundColor = foreColor;
			this.BackgroundColor = backColor;
		}

		#endregion Constructors

		#region Properties

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Color backColor;
		/// <summary>
		/// Gets or sets the background color of pattern style.
		/// </summary>
		public Color BackgroundColor
		{
			get { return this.backColor; }
			set { this.backColor = value; }
		}

		//--------------------------------------------------
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Color foreColor;
		/// <summary>
		/// Gets or sets the foreground color of pattern style.
		/// </summary>
		public Color ForegroundColor
		{
			get { return this.foreColor; }
			set { this.foreColor = value; }
		}

		/// <summary>
		/// The foreground colour stands for the whole pattern when only one colour can be used.
		/// </summary>
		[SpecialName]
		internal override Color GetPrimaryColor()
		{
			return ForegroundColor;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PatternBrushType? patternType;
		/// <summary>
		/// Gets or sets the pattern brush type.
		/// </summary>
		/// <remarks>Note that setting brush type will clear any previously set alpha matrix.</remarks>
		public PatternBrushType? PatternType
		{
			get { return this.patternType; }
			[param: DisallowNull]
			set
			{
				// Assigning the current value returns early, so re-setting the same type keeps an
				// alpha matrix that was supplied alongside it.
				if (this.patternType == value)
					return;
				// A pattern type and a custom matrix are kept mutually exclusive: choosing a type
				// drops the matrix so GetPatternData falls back to the preset.
				this.alphaMatrix = null;
				this.patternType = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool[,] alphaMatrix;
		internal bool[,] GetPatternData()
		{
			// A stored matrix takes precedence; the preset lookup runs only when none is stored,
			// and the result is computed on each call rather than cached.
			var result = this.alphaMatrix;
			if (result == null)
			{
				result = EnumParser.adxo(PatternType == null ? null : (PatternKind?)PatternType);
			}
			return result;
		}
		internal void SetPatternData(bool[,] alphaMatrix)
		{
			// The reverse rule: supplying a matrix clears the preset type, so the matrix alone
			// defines the pattern.
			patternType = null;
			this.alphaMatrix = alphaMatrix;
		}

		#endregion Properties

		#region Methods
		private static bool[,] GetAlphaMatrix(Content content)
		{
			bool[,] alphaMatrix = null;
			using (Stream contentStream = content.Open())
			using (ImageReaderBase reader = ImageEncoder2.crsr.crtc(contentStream))
			{
				var frame = reader.GetPages().rgy(0);
				// The matrix is indexed [frame dimension read first, frame dimension read second];
				// ToContent writes rows as dimension 0, so a round trip keeps the shape only when
				// this order matches height then width.
				alphaMatrix = new bool[frame.__n1436947845479ea5a069846f(), frame.__n340ff2d6081c18e10392f956()];
				frame.__n0bf8ba3929680a2df0562cc4((segment) =>
				{
					var pixels = segment.Array;
					// A segment with no backing array leaves the matrix all false rather than
					// failing.
					if (pixels != null)
					{
						for (int i = 0; i < frame.__n1436947845479ea5a069846f(); i++)
						{
							for (int j = 0; j < frame.__n340ff2d6081c18e10392f956(); j++)
							{
								// Only a fully white gray byte (255) becomes true; any other gray
								// level, including near-white values from lossy sources, reads as
								// false. The row stride is the second dimension, the frame width.
								alphaMatrix[i, j] = pixels[segment.Offset + i * frame.__n340ff2d6081c18e10392f956() + j] == 255;
							}
						}
					}
				}, DecodeOptions.Gray8, null, default(ConversionOptions), null);
				return alphaMatrix;
			}
		}

		internal Content ToContent()
		{
			// A preset PatternType is expanded to its matrix here, so presets and custom matrices
			// are both written out as a GIF.
			var alphaMap = GetPatternData();
			// With neither a matrix nor a preset type there is nothing to encode, and callers
			// receive null instead of an empty image.
			if (alphaMap == null)
				return null;

			int rx, fx;
			var patternStream = new System.IO.MemoryStream();
			var width = alphaMap.GetLength(1);
			var height = alphaMap.GetLength(0);
			ISequenceWriter<byte> buffer = PixelBufferFactory2<byte>.azae(width * height, (System.Buffers.ArrayPool<byte>)null, false);
			var pixels = buffer.cynm.Array;
			for (rx = 0; rx < height; rx++)
			{
				for (fx = 0; fx < width; fx++)
				{
					// Each cell maps to exactly 0 or 255 so that GetAlphaMatrix, which tests for
					// 255, reads the same bits back. Example: width 8, cell [2,3] lands at byte 2
					// * 8 + 3 = 19.
					pixels[rx * width + fx] = (byte)(alphaMap[rx, fx] ? 255 : 0);
				}
			}
			var data = ImageFrame2.cdxp(width, height, DecodeOptions.Gray8, buffer, null, null, double.NaN, double.NaN, null);
			var frames = new FrameSource[] { new FrameSource(data, null) };
			var encoder = ImageEncoder2.crsr;
			var options = new DecoderOptions();
			options.amls(ImageFormat2.Gif);
			options.amlu(DecodeOptions.Gray8);
			options.cykv = frames;
			options.amlq(patternStream);
			encoder.crtd(options);

			// The stream is rewound so the returned Content is read from the first byte of the
			// encoded GIF.
			patternStream.Position = 0;

			return new Content(ContentTypeMapper.arnw(PictureContentType.Gif), patternStream);
		}

		internal override Brush Clone()
		{
			// Cloning always passes a matrix when one can be produced, which routes through the
			// constructor with a null PatternType; the clone therefore keeps the original
			// PatternType only when GetPatternData returns null. The array is copied so later
			// edits to either brush's matrix do not affect the other.
			return new PatternBrush(PatternType, (bool[,])GetPatternData()?.Clone(), ForegroundColor, BackgroundColor);
		}
		#endregion Methods
	}
}
