/*
 * Wraps a PDF dictionary of the function-based kind, exposing the keys described by DomainKey,
 * MatrixKey and FunctionKey as typed accessors. The public constructors store the functions and
 * derive a two-interval domain from them, and MergeRectangle then sets the matrix from that domain
 * and a target box. CreateState copies the domain, the matrix and a color transform built from the
 * functions into a RegionFilter. RegionFilter maps each point through the matrix, tests it against
 * both intervals and evaluates the transform there. The static constructor registers a factory so
 * that an existing dictionary can be wrapped through the private constructor.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class SeparationOverlay : ExtGStateResource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor DomainKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864700020), PdfObjectType2.Array, 193, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor MatrixKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696415), PdfObjectType2.Array, 193, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FunctionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699905), PdfObjectType2.Array | PdfObjectType2.Dictionary | PdfObjectType2.Stream, 193, PdfVersion.PDF_1_0, PdfRequirement.Required);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PointList2 Domain
	{
		get
		{
			PdfArray array = (PdfArray)(object)Dictionary.GetInheritableValue(DomainKey);
			return (array == null) ? null : PointList2.FromArray(array);
		}
		// Setting null removes the key. Otherwise the list must hold exactly two intervals, and a
		// pair of two Background.Empty values is also stored as a removed key, which the getters
		// read back as Background.Empty.
		set
		{
			PdfDictionary dictionary = Dictionary;
			PdfKeyDescriptor key = DomainKey;
			ContainerObject container;
			if (value == null)
			{
				container = null;
			}
			else
			{
				if (value.Count != 2)
				{
					throw new ArgumentException(StringFormatter.FormatCount(2), ResourceStrings.GetString(-1864703235));
				}
				container = ((value[0] == Background.Empty && value[1] == Background.Empty) ? null : value.Items.ToContainer(false));
			}
			dictionary.SetInheritableValue(key, container);
		}
	}

	static SeparationOverlay()
	{
		DataSource2.Register(TypeFactory.Create<SeparationOverlay>((PdfDictionary dictionary) => new SeparationOverlay(dictionary)));
	}

	[SpecialName]
	public override ContentKind2 GetKind()
	{
		return ContentKind2.FunctionBased;
	}

	private SeparationOverlay(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	/// <summary>
	/// The function's own first two domain intervals become the stored domain; a null function
	/// throws ArgumentNullException.
	/// </summary>
	public SeparationOverlay(FunctionItem function, ColorSpace3 colorSpace = null)
		: base(ContentKind2.FunctionBased, colorSpace)
	{
		if (function == null)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1864703352));
		}
		SetSources(new FunctionItem[] { function });
		PointList2 domain = function.GetDomain();
		Domain = new PointList2(2) { domain[0], domain[1] };
	}

	/// <summary>
	/// The domain is the overlap of all function domains per axis, taking the largest minimum and
	/// the smallest maximum, so x ranges [0,1] and [0.2,2] give [0.2,1]. A null or empty list is
	/// rejected by SetSources before Max or Min run.
	/// </summary>
	public SeparationOverlay(IList<FunctionItem> functions, ColorSpace3 colorSpace = null)
		: base(ContentKind2.FunctionBased, colorSpace)
	{
		SetSources(functions);
		Domain = new PointList2(2) { new Background(functions.Max((FunctionItem item) => item.GetDomain()[0].GetMin()), functions.Min((FunctionItem item) => item.GetDomain()[0].GetMax())), new Background(functions.Max((FunctionItem item) => item.GetDomain()[1].GetMin()), functions.Min((FunctionItem item) => item.GetDomain()[1].GetMax())) };
	}

	public Background GetFirstPoint()
	{
		return Domain?[0] ?? Background.Empty;
	}

	/// <summary>
	/// Rebuilds the whole two-item list and keeps the current second interval, because Domain can
	/// only be set as a pair.
	/// </summary>
	public void SetFirstPoint(Background point)
	{
		Domain = new PointList2(2)
		{
			point,
			GetSecondPoint()
		};
	}

	public Background GetSecondPoint()
	{
		return Domain?[1] ?? Background.Empty;
	}

	public void SetSecondPoint(Background point)
	{
		Domain = new PointList2(2)
		{
			GetFirstPoint(),
			point
		};
	}

	public Matrix GetRectangle()
	{
		return Matrix.FromArray((PdfArray)(object)Dictionary.GetInheritableValue(MatrixKey));
	}

	/// <summary>
	/// An identity matrix removes the key rather than being stored.
	/// </summary>
	public void SetRectangle(Matrix matrix)
	{
		Dictionary.SetInheritableValue(MatrixKey, matrix.IsIdentity() ? null : matrix.ToArray());
	}

	/// <summary>
	/// Passes the domain rectangle and the target box to Matrix.Map and stores the result: domain
	/// [0,1]x[0,1] gives rectangle (0,0,1,1), while location (10,20) with size 100x50 gives
	/// (10,20,100,50). Without a domain, both intervals are Background.Empty. Returns this for
	/// chaining.
	/// </summary>
	public SeparationOverlay MergeRectangle(Point2D location, PageDimensions size)
	{
		Background first;
		Background second;
		PointList2 domain = Domain;
		if (domain != null)
		{
			first = domain[0];
			second = domain[1];
		}
		else
		{
			first = Background.Empty;
			second = Background.Empty;
		}
		SetRectangle(Matrix.Map(new DoubleRect(first.GetMin(), second.GetMin(), first.GetMax() - first.GetMin(), second.GetMax() - second.GetMin()), new DoubleRect(location.X(), location.Y(), size.Width(), size.Height())));
		return this;
	}

	public IList<FunctionItem> GetSources()
	{
		return GetItemList(FunctionKey);
	}

	/// <summary>
	/// Null and empty lists are both rejected with ArgumentNullException.
	/// </summary>
	public void SetSources(IList<FunctionItem> functions)
	{
		PdfKeyDescriptor key = FunctionKey;
		IList<FunctionItem> items;
		if (functions != null && functions.Count != 0)
		{
			items = functions;
		}
		else
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1864703262));
		}
		SetItemList(key, items, 2);
	}

	private protected override ComparisonState CreateState()
	{
		// A matrix that is not invertible makes the RegionFilter constructor throw
		// InvalidOperationException at this point.
		return new RegionFilter(GetFirstPoint(), GetSecondPoint(), GetRectangle(), ListHelper.ToColorTransform(GetSources()));
	}

	private sealed class RegionFilter : ComparisonState
	{
		private readonly Background firstDomain;

		private readonly Background secondDomain;

		private readonly Matrix matrix;

		private readonly ColorTransform transform;

		public RegionFilter(Background firstDomain, Background secondDomain, Matrix matrix, ColorTransform transform)
		{
			this.firstDomain = firstDomain;
			this.secondDomain = secondDomain;
			if (!matrix.IsInvertible())
			{
				throw new InvalidOperationException();
			}
			this.matrix = matrix;
			this.transform = transform;
		}

		/// <summary>
		/// Maps (x, y) through the matrix into domain space. It returns false when either
		/// coordinate is outside its interval or the transform reports a failure, and true only
		/// when the transform ran without failing.
		/// </summary>
		public override bool Evaluate(double x, double y, Span<double> output)
		{
			Span<double> point = stackalloc double[2];
			matrix.TransformPoint(x, y, ref point[0], ref point[1]);
			if (firstDomain.Contains(point[0]) && secondDomain.Contains(point[1]))
			{
				if (transform.TransformFailed(point, output, out Exception _))
				{
					return false;
				}
				return true;
			}
			return false;
		}
	}
}
