using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Patterns
{
	/// <summary>Represents PDF axial shading (type 2) - smoothly varying colors along a line.</summary>
	public sealed partial class PdfAxialShading : PdfShading
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfKeyDescriptor CoordsKey = new(ResourceStrings.ResolveString(1898161041), PdfObjectType.Array, 194, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfKeyDescriptor DomainKey = new(ResourceStrings.ResolveString(1898161030), PdfObjectType.Array, 194, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfKeyDescriptor FunctionKey = new(ResourceStrings.ResolveString(1898161083), PdfObjectType.Dictionary | PdfObjectType.Stream | PdfObjectType.Array, 194, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfKeyDescriptor ExtendKey = new(ResourceStrings.ResolveString(1898161066), PdfObjectType.Array, 194, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		/// <summary>
		/// Registers a factory so that dictionaries read from a document can be wrapped as this
		/// type.
		/// </summary>
		static PdfAxialShading() => PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfAxialShading>(document => new PdfAxialShading(document)));

		PdfAxialShading(PdfDictionary document) : base(document)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="PdfAxialShading"/> class.</summary>
		/// <param name="startPoint">The start point.</param>
		/// <param name="endPoint">The end point.</param>
		/// <param name="colorSpace">The color space.</param>
		public PdfAxialShading(PdfPoint startPoint, PdfPoint endPoint, PdfColorSpace colorSpace = null) : base(PdfShadingType.Axial, colorSpace)
		{
			// The Coords array holds x0, y0, x1, y1 in that order, and the StartPoint and EndPoint
			// accessors index into it by those positions.
			SetCoords(new(4)
			{
				startPoint.X, startPoint.Y,
				endPoint.X, endPoint.Y,
			});
		}

		/// <summary>Initializes a new instance of the <see cref="PdfAxialShading"/> class.</summary>
		/// <param name="startPoint">The start point.</param>
		/// <param name="endPoint">The end point.</param>
		/// <param name="colors">The colors.</param>
		public PdfAxialShading(PdfPoint startPoint, PdfPoint endPoint, params PdfShadingColor[] colors) : this(startPoint, endPoint, (IList<PdfShadingColor>) colors)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="PdfAxialShading"/> class.</summary>
		/// <param name="startPoint">The start point.</param>
		/// <param name="endPoint">The end point.</param>
		/// <param name="startColor">The start color.</param>
		/// <param name="endColor">The end color.</param>
		public PdfAxialShading(PdfPoint startPoint, PdfPoint endPoint, PdfColor startColor, PdfColor endColor) : this(startPoint, endPoint, new PdfShadingColor(startColor, 0), new PdfShadingColor(endColor, 1))
		{
		}

		/// <inheritdoc />
		public override PdfShadingType ShadingType => PdfShadingType.Axial;

		void SetCoords(PdfNumberArray value) => Document.SetEntry(CoordsKey, value.Container.GetWritable(false));

		/// <summary>Gets or sets the start point.</summary>
		public PdfPoint StartPoint
		{
			get
			{
				var coords = GetCoords();
				return new(coords[0], coords[1]);
			}
			set
			{
				var coords = GetCoords();
				// A Coords array that holds indirect references is not edited in place. A new
				// direct array is written instead, and it keeps the other point's current values.
				if (coords.Source.HasIndirect())
				{
					SetCoords(new(4)
					{
						value.X, value.Y,
						coords[2], coords[3],
					});
					return;
				}
				coords[0] = value.X;
				coords[1] = value.Y;
			}
		}
		
		/// <summary>Gets or sets the end point.</summary>
		public PdfPoint EndPoint
		{
			get
			{
				var coords = GetCoords();
				return new(coords[2], coords[3]);
			}
			set
			{
				var coords = GetCoords();
				if (coords.Source.HasIndirect())
				{
					SetCoords(new(4)
					{
						coords[0], coords[1],
						value.X, value.Y,
					});
					return;
				}
				coords[2] = value.X;
				coords[3] = value.Y;
			}
		}
		
		/// <summary>Gets or sets the domain.</summary>
		public PdfNumberRange Domain
		{
			// The unit range is stored as no entry at all, which keeps the dictionary minimal.
			set => Document.SetEntry(DomainKey, value == PdfNumberRange.UnitRange ? null : new PdfNumberRangeCollection(1)
			{
				value,
			}.items);
		}

		/// <summary>Gets or sets the function.</summary>
		public IList<PdfFunction> Function
		{
			get => GetList(FunctionKey);
			set
			{
				// Function is a required entry, so null and an empty list are both rejected.
				if (value == null || value.Count == 0)
					throw new ArgumentNullException(ResourceStrings.ResolveString(1898161106));
				SetList(FunctionKey, value, 1);
			}
		}

		void SetExtend(PdfBooleanArray value)
		{
			PdfBasicContainer container;
			if (value == null)
				container = null;
			else
			{
				// Extend must have exactly two flags, the start one first and the end one second.
				if (value.Count != 2)
					throw new ArgumentException(FormatHelpers.FormatIndex(2), ResourceStrings.ResolveString(1898161093));
				// Both flags false is stored as no entry, and the getters read a missing entry as
				// false. So writing a [false, false] array would only add an entry that changes
				// nothing.
				container = !value[0] && !value[1] ? null : value.Container.GetWritable(false);
			}
			Document.SetEntry(ExtendKey, container);
		}

		/// <summary>
		/// Gets or sets a value indicating whether to extend the start point with the color of the start point.
		/// </summary>
		public bool ExtendStartPoint
		{
			get => GetExtend()?[0] ?? false;
			// The other flag is read back first, so setting one flag always rewrites both and
			// keeps the other unchanged.
			set => SetExtend(new()
			{
				value, ExtendEndPoint,
			});
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether to extend the end point with the color of the end point.
		/// </summary>
		public bool ExtendEndPoint
		{
			get => GetExtend()?[1] ?? false;
			set => SetExtend(new()
			{
				ExtendStartPoint, value,
			});
		}

		private protected override ShadingResult CreateFunction()
		{
			var startPoint = StartPoint;
			var endPoint = EndPoint;
			// A zero-length axis would make dirNorm zero and the projection divide by zero, so
			// this case is handled here and never reaches AxialParameterFunction.
			if (startPoint == endPoint)
				return ShadingResult.FillPainterForEmpty;

			return new AxialParameterFunction(startPoint, endPoint, Domain, FunctionEvaluatorFactory.ToPainterArray(Function), ExtendStartPoint, ExtendEndPoint);
		}

		/// <summary>
		/// Maps a point to its gradient parameter by projecting it onto the start-to-end axis: the
		/// start point maps to 0 and the end point to 1.
		/// </summary>
		sealed class AxialParameterFunction : ShadingFunctionBase
		{
			readonly double dirX;
			readonly double dirY;
			readonly double dirOffset;

			public AxialParameterFunction(PdfPoint startPoint, PdfPoint endPoint, PdfNumberRange domain, PdfFunctionList function,
				bool extendStartPoint, bool extendEndPoint) : base(domain, function, extendStartPoint, extendEndPoint)
			{
				// Dividing by the squared length, not the length, keeps the parameter at 1 on the
				// end point. For example, start (0,0), end (4,0) gives dirNorm 16, dirX 0.25, and
				// x = 4 maps to 1.
				var dx = endPoint.X - startPoint.X;
				var dy = endPoint.Y - startPoint.Y;
				var dirNorm = dx * dx + dy * dy;
				dirX = dx / dirNorm;
				dirY = dy / dirNorm;
				// Folds the start point into a constant so that Evaluate costs two multiplications
				// and two additions per point.
				dirOffset = -(dx * startPoint.X + dy * startPoint.Y) / dirNorm;
			}

			protected override bool Evaluate(double x, double y, out double param)
			{
				param = dirX * x + dirY * y + dirOffset;
				return true;
			}
		}
	}
}
