internal sealed partial class RadialShading : ExtGStateResource
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor CoordsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864700007), PdfObjectType2.Array, 195, PdfVersion.PDF_1_0, PdfRequirement.Required);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor BackgroundKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864700020), PdfObjectType2.Array, 195, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FunctionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699905), PdfObjectType2.Array | PdfObjectType2.Dictionary | PdfObjectType2.Stream, 195, PdfVersion.PDF_1_0, PdfRequirement.Required);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ExtendKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699936), PdfObjectType2.Array, 195, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	static RadialShading()
	{
		DataSource2.bnmd(TypeFactory.axri<RadialShading>((PdfDictionary old) => new RadialShading(old)));
	}

	private RadialShading(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	public RadialShading(Point2D initialPoint, double initialRadius, Point2D endPoint, double endRadius, ColorSpace3? colorSpace = null)
		: base(ContentKind2.Radial, colorSpace)
	{
		if (initialRadius < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864702974), initialRadius, ResourceStrings.GetString(-1864961970));
		}
		if (endRadius < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864702857), endRadius, ResourceStrings.GetString(-1864961970));
		}
		// Coords are stored as [x0, y0, r0, x1, y1, r1]; the accessors below index into this
		// layout.
		SetCoords(new DoubleVector(6)
		{
			initialPoint.X(),
			initialPoint.Y(),
			initialRadius,
			endPoint.X(),
			endPoint.Y(),
			endRadius
		});
	}

	public RadialShading(Point2D initialPoint, double initialRadius, Point2D endPoint, double endRadius, params ColorStop[] gradientStops)
		: this(initialPoint, initialRadius, endPoint, endRadius, (System.Collections.Generic.IList<ColorStop>)gradientStops)
	{
	}

	public RadialShading(Point2D initialPoint, double initialRadius, Point2D endPoint, double endRadius, ColorValue4 initialColor, ColorValue4 endColor)
		: this(initialPoint, initialRadius, endPoint, endRadius, new ColorStop(initialColor, 0.0), new ColorStop(endColor, 1.0))
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ContentKind2 ShadingType()
	{
		return ContentKind2.Radial;
	}

	private void SetCoords(DoubleVector coords)
	{
		bmkd.SetInheritableValue(CoordsKey, coords.aven.cpuf(false));
	}

	public Point2D GetStart()
	{
		DoubleVector coords = GetCoords();
		return new Point2D(coords[0], coords[1]);
	}

	public void SetStart(Point2D value)
	{
		DoubleVector coords = GetCoords();
		// When cptg holds on the source, a new six-value vector is stored instead of writing into
		// the existing one.
		if (coords.Source.cptg())
		{
			SetCoords(new DoubleVector(6)
			{
				value.X(),
				value.Y(),
				coords[2],
				coords[3],
				coords[4],
				coords[5]
			});
		}
		else
		{
			coords[0] = value.X();
			coords[1] = value.Y();
		}
	}

	public double GetStartRadius()
	{
		return GetCoords()[2];
	}

	public void SetStartRadius(double value)
	{
		if (value < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864702879), value, StringFormatter.ames(ResourceStrings.GetString(-1864702890)));
		}
		DoubleVector coords = GetCoords();
		if (coords.Source.cptg())
		{
			SetCoords(new DoubleVector(6)
			{
				coords[0],
				coords[1],
				value,
				coords[3],
				coords[4],
				coords[5]
			});
		}
		else
		{
			coords[2] = value;
		}
	}

	public Point2D GetEnd()
	{
		DoubleVector coords = GetCoords();
		return new Point2D(coords[3], coords[4]);
	}

	public void SetEnd(Point2D value)
	{
		DoubleVector coords = GetCoords();
		if (coords.Source.cptg())
		{
			SetCoords(new DoubleVector(6)
			{
				coords[0],
				coords[1],
				coords[2],
				value.X(),
				value.Y(),
				coords[5]
			});
		}
		else
		{
			coords[3] = value.X();
			coords[4] = value.Y();
		}
	}

	public double GetEndRadius()
	{
		return GetCoords()[5];
	}

	public void SetEndRadius(double value)
	{
		if (value < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864702908), value, StringFormatter.ames(ResourceStrings.GetString(-1864702903)));
		}
		DoubleVector coords = GetCoords();
		if (coords.Source.cptg())
		{
			SetCoords(new DoubleVector(6)
			{
				coords[0],
				coords[1],
				coords[2],
				coords[3],
				coords[4],
				value
			});
		}
		else
		{
			coords[5] = value;
		}
	}

	public void SetBackground(Background background)
	{
		// bkro removes the Background entry instead of storing it.
		bmkd.SetInheritableValue(BackgroundKey, (background == Background.bkro) ? null : new PointList2(1)
		{
			background
		}.ccse);
	}

	public System.Collections.Generic.IList<FunctionItem> GetFunctions()
	{
		return bmkt(FunctionKey);
	}

	public void SetFunctions(System.Collections.Generic.IList<FunctionItem> value)
	{
		PdfKeyDescriptor key = FunctionKey;
		// A null or empty function list is rejected; Function is a required key.
		bmku(key, (value != null && value.Count != 0) ? value : throw new System.ArgumentNullException(ResourceStrings.GetString(-1864702791)), 1);
	}

	private void SetExtend(FlagArray? extend)
	{
		// Exactly two flags are required. Both false removes the key, which reads back the same
		// because the getters default to false.
		bmkd.SetInheritableValue(ExtendKey, (extend == null) ? null : ((extend.Count == 2) ? ((!extend[0] && !extend[1]) ? null : extend.yuh.cpuf(false)) : throw new System.ArgumentException(StringFormatter.amen(2), ResourceStrings.GetString(-1864702802))));
	}

	public bool GetExtendStart()
	{
		return GetExtend()?[0] ?? false;
	}

	public void SetExtendStart(bool value)
	{
		// The other flag is read back first so that only one end changes.
		SetExtend(new FlagArray()
		{
			value,
			GetExtendEnd()
		});
	}

	public bool GetExtendEnd()
	{
		return GetExtend()?[1] ?? false;
	}

	public void SetExtendEnd(bool value)
	{
		SetExtend(new FlagArray()
		{
			GetExtendStart(),
			value
		});
	}

	private protected override ComparisonState CreateShape()
	{
		double num = GetStartRadius();
		double num2 = GetEndRadius();
		// With both radii zero every circle is a point, so there is nothing to paint.
		if (num == 0.0 && num2 == 0.0)
		{
			return ComparisonState.Default;
		}
		RadialIntersector intersector = new RadialIntersector(GetStart(), num, GetEnd(), num2, GetBackground(), ListHelper.cfor(GetFunctions()), GetExtendStart(), GetExtendEnd());
		if (intersector.IsDegenerate())
		{
			return ComparisonState.Default;
		}
		return intersector;
	}

	private sealed class RadialIntersector : BoundedFiller
	{
		private readonly double startX;

		private readonly double startY;

		private readonly double startRadius;

		private readonly double deltaX;

		private readonly double deltaY;

		private readonly double deltaRadius;

		private readonly double startRadiusSquared;

		private readonly double radiusProduct;

		private readonly double denominator;

		public RadialIntersector(Point2D start, double startRadius, Point2D end, double endRadius, Background background, ColorTransform transform, bool extendStart, bool extendEnd)
			: base(background, transform, extendStart, extendEnd)
		{
			startX = start.X();
			startY = start.Y();
			this.startRadius = startRadius;
			deltaX = end.X() - startX;
			deltaY = end.Y() - startY;
			deltaRadius = endRadius - this.startRadius;
			startRadiusSquared = this.startRadius * this.startRadius;
			radiusProduct = this.startRadius * deltaRadius;
			denominator = deltaX * deltaX + deltaY * deltaY - deltaRadius * deltaRadius;
		}

		/// <summary>
		/// A zero leading coefficient turns the quadratic into a linear equation. CreateShape then
		/// falls back to the default state instead of dividing by zero.
		/// </summary>
		public bool IsDegenerate()
		{
			return denominator == 0.0;
		}

		/// <summary>
		/// Solves for the gradient parameter t where the point lies on the circle centred at start
		/// + t·delta with radius startRadius + t·deltaRadius. That is the quadratic denominator·t²
		/// − 2·half·t + constant = 0, so t = (half ± √discriminant) / denominator. For example,
		/// start and end at (0,0) with radii 0 and 10 give denominator −100. The point (5,0) then
		/// gives half 0, constant 25, roots −0.5 and 0.5, and t 0.5 (radius 5).
		/// </summary>
		protected override bool TryComputeBound(double x, double y, out double t)
		{
			double offsetX = x - startX;
			double offsetY = y - startY;
			double half = offsetX * deltaX + offsetY * deltaY + radiusProduct;
			double constant = offsetX * offsetX + offsetY * offsetY - startRadiusSquared;
			double discriminant = half * half - denominator * constant;
			if (discriminant < 0.0)
			{
				t = double.NaN;
				return false;
			}
			double root = System.Math.Sqrt(discriminant);
			double lower = (half + root) / denominator;
			double upper = (half - root) / denominator;
			if (lower > upper)
			{
				double swap = upper;
				upper = lower;
				lower = swap;
			}
			// The larger root is tried first, so where two circles cover the point the later one
			// wins. A root is accepted only if it lies in [0,1] or the matching extend flag allows
			// it, and only if the circle's radius at that t is not negative.
			if (upper >= 0.0 && (upper <= 1.0 || extendsAbove) && startRadius + upper * deltaRadius >= 0.0)
			{
				t = upper;
				return true;
			}
			if (lower >= 0.0 && (lower <= 1.0 || extendsAbove) && startRadius + lower * deltaRadius >= 0.0)
			{
				t = lower;
				return true;
			}
			// Negative roots are used only when the gradient extends before the start circle.
			if (lower < 0.0 && extendsBelow && startRadius + lower * deltaRadius >= 0.0)
			{
				t = lower;
				return true;
			}
			if (upper < 0.0 && extendsBelow && startRadius + upper * deltaRadius >= 0.0)
			{
				t = upper;
				return true;
			}
			t = double.NaN;
			return false;
		}
	}
}
