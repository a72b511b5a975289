/*
 * Describes a shading whose colour comes from functions of two inputs, x and y, over a rectangular
 * domain. A matrix maps that domain into target space. The Domain, Matrix and Function values live
 * as dictionary entries described by static descriptors. A Domain of two unit ranges, or an
 * identity matrix, is stored by removing the entry. For painting, CreateFilter builds a
 * DomainFilter that maps each target point back through the inverted matrix. It evaluates the
 * functions only inside the domain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Patterns;

public sealed partial class PdfFunctionBasedShading : PdfShading
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor DomainDataCommonUsage;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor MatrixDataCommonUsage;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FunctionDataCommonUsage;

	static PdfFunctionBasedShading()
	{
		DomainDataCommonUsage = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898161030), PdfObjectType2.Array, 193, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		MatrixDataCommonUsage = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898164597), PdfObjectType2.Array, 193, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		FunctionDataCommonUsage = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898161083), PdfObjectType2.Dictionary | PdfObjectType2.Array | PdfObjectType2.Stream, 193, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfFunctionBasedShading>(dictionary => new PdfFunctionBasedShading(dictionary)));
	}

	private PdfFunctionBasedShading(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	public PdfFunctionBasedShading(PdfFunction function, PdfColorSpace? colorSpace = null)
		: base(PdfShadingType.FunctionBased, colorSpace)
	{
		if (function == null)
		{
			throw new ArgumentNullException(ResourceStrings.ResolveString(1898161282));
		}
		Function = new PdfFunction[1] { function };
		PdfNumberRangeCollection domain = function.Domain;
		// The shading's domain is copied from the function's first two input ranges.
		Domain = new PdfNumberRangeCollection(2) { domain[0], domain[1] };
	}

	public PdfFunctionBasedShading(IList<PdfFunction> function, PdfColorSpace? colorSpace = null)
		: base(PdfShadingType.FunctionBased, colorSpace)
	{
		Function = function;
		// Uses the overlap of all functions' domains. For example, x domains [0,1] and [0.5,2]
		// give [0.5,1].
		Domain = new PdfNumberRangeCollection(2)
		{
			new PdfNumberRange(function.Max((PdfFunction a) => a.Domain[0].First), function.Min((PdfFunction a) => a.Domain[0].Last)),
			new PdfNumberRange(function.Max((PdfFunction a) => a.Domain[1].First), function.Min((PdfFunction a) => a.Domain[1].Last))
		};
	}

	public override PdfShadingType ShadingType => PdfShadingType.FunctionBased;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfNumberRangeCollection? Domain
	{
		get
		{
			return GetDomain();
		}
		set
		{
			PdfDictionary dictionary = Dictionary;
			PdfEntryDescriptor entry = DomainDataCommonUsage;
			PdfBasicContainer? obj;
			if (value == null)
			{
				obj = null;
			}
			else
			{
				// Exactly two ranges are needed, one for x and one for y.
				if (value.Count != 2)
				{
					throw new ArgumentException(FormatHelpers.FormatIndex(2), ResourceStrings.ResolveString(1898161333));
				}
				// Two unit ranges are left out of the dictionary because the getters already fall
				// back to UnitRange.
				obj = ((value[0] == PdfNumberRange.UnitRange && value[1] == PdfNumberRange.UnitRange) ? null : value.items.GetWritable(false));
			}
			dictionary.SetEntry(entry, obj);
		}
	}

	public PdfNumberRange DomainX
	{
		get
		{
			return Domain?[0] ?? PdfNumberRange.UnitRange;
		}
		set
		{
			// Rebuilds both ranges so the unchanged axis keeps its current value, or UnitRange
			// when there is no Domain entry.
			Domain = new PdfNumberRangeCollection(2) { value, DomainY };
		}
	}

	public PdfNumberRange DomainY
	{
		get
		{
			return Domain?[1] ?? PdfNumberRange.UnitRange;
		}
		set
		{
			Domain = new PdfNumberRangeCollection(2) { DomainX, value };
		}
	}

	public PdfMatrix Transform
	{
		get
		{
			return PdfMatrix.FromArray((PdfArray)Dictionary.GetEntry(MatrixDataCommonUsage));
		}
		set
		{
			// An identity matrix removes the entry rather than writing it.
			Dictionary.SetEntry(MatrixDataCommonUsage, value.IsIdentity ? null : value.ToPdfArray());
		}
	}

	/// <summary>
	/// Sets Transform so that the domain rectangle, taken from the unit square when there is no
	/// Domain entry, maps onto the rectangle at point with the given size. Returns this instance
	/// for chaining.
	/// </summary>
	public PdfFunctionBasedShading SetTransform(PdfPoint point, PdfSize size)
	{
		PdfNumberRangeCollection? domain = Domain;
		PdfNumberRange pdfNumberRange;
		PdfNumberRange pdfNumberRange2;
		if (domain != null)
		{
			pdfNumberRange = domain[0];
			pdfNumberRange2 = domain[1];
		}
		else
		{
			pdfNumberRange = PdfNumberRange.UnitRange;
			pdfNumberRange2 = PdfNumberRange.UnitRange;
		}
		Transform = PdfMatrix.CreateRectangleMapping(new PdfRect(pdfNumberRange.First, pdfNumberRange2.First, pdfNumberRange.Last - pdfNumberRange.First, pdfNumberRange2.Last - pdfNumberRange2.First), new PdfRect(point.X, point.Y, size.Width, size.Height));
		return this;
	}

	public IList<PdfFunction> Function
	{
		get
		{
			return GetFunctions(FunctionDataCommonUsage);
		}
		set
		{
			PdfEntryDescriptor data = FunctionDataCommonUsage;
			IList<PdfFunction> value2;
			// A null or empty list is rejected.
			if (value != null && value.Count != 0)
			{
				value2 = value;
			}
			else
			{
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898161320));
			}
			SetFunctions(data, value2, 2);
		}
	}

	private protected override CurveIntersector CreateFilter()
	{
		return new DomainFilter(DomainX, DomainY, Transform, FunctionEvaluatorFactory.Create(Function));
	}

	/// <summary>
	/// Tests target points against the shading. Each point is taken back into domain space and
	/// evaluated there.
	/// </summary>
	private sealed class DomainFilter : CurveIntersector
	{
		private readonly PdfNumberRange domainX;

		private readonly PdfNumberRange domainY;

		private readonly PdfMatrix matrix;

		private readonly FunctionEvaluator function;

		public DomainFilter(PdfNumberRange domainX, PdfNumberRange domainY, PdfMatrix matrix, FunctionEvaluator function)
		{
			this.domainX = domainX;
			this.domainY = domainY;
			// The matrix is inverted once here so each point can be mapped from target space back
			// to domain coordinates. A non-invertible Transform makes CreateFilter throw.
			if (!matrix.Invert())
			{
				throw new InvalidOperationException();
			}
			this.matrix = matrix;
			this.function = function;
		}

		public override bool TryIntersect(double x, double y, Span<double> result)
		{
			// The transformed coordinates are written straight into the span that is later passed
			// to the function as its two inputs.
			Span<double> span = stackalloc double[2];
			ref double x2 = ref span[0];
			ref double y2 = ref span[1];
			matrix.TransformCoordinates(x, y, ref x2, ref y2);
			// Points outside either domain range are not evaluated.
			if (domainX.Contains(x2) && domainY.Contains(y2))
			{
				if (function.Execute(span, result, out Exception _))
				{
					return false;
				}
				return true;
			}
			return false;
		}
	}
}
