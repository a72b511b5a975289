/*
 * Wraps a radial shading dictionary whose Coords entry holds six numbers: start center x and y,
 * start radius, then end center x and y and end radius. Typed properties read and write single
 * slots of that array. The static constructor registers a factory that wraps a PdfDictionary in
 * this class, and the public constructors check the radii and write Coords. Function, Domain and
 * Extend map to their own entries. CreateShadingSolver builds a RadialShadingSolver that finds,
 * for a point, the parameter t of the circle passing through it. It returns srl instead when both
 * radii are zero or the solver is degenerate.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Content.Colors;

namespace GemBox.Pdf.Content.Patterns
{
	public sealed partial class PdfRadialShading : PdfShading
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfPropertyInfo CoordsProperty = new(ResourceStrings.ResolveString(1898161041), PdfObjectType.Array, 195, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfPropertyInfo DomainProperty = new(ResourceStrings.ResolveString(1898161030), PdfObjectType.Array, 195, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfPropertyInfo FunctionProperty = new(ResourceStrings.ResolveString(1898161083), PdfObjectType.Dictionary, 195, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfPropertyInfo ExtendProperty = new(ResourceStrings.ResolveString(1898161066), PdfObjectType.Array, 195, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		static PdfRadialShading()
		{
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfRadialShading>((dictionary) => new PdfRadialShading(dictionary)));
		}

		PdfRadialShading(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		/// <summary>
		/// Negative radii throw ArgumentOutOfRangeException before anything is written, and
		/// colorSpace may be null when handed to the base.
		/// </summary>
		public PdfRadialShading(PdfPoint startCenter, double startRadius, PdfPoint endCenter, double endRadius, PdfColorSpace? colorSpace = null)
			: base(PdfShadingType.Radial, colorSpace)
		{
			if (startRadius < 0)
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898143240), startRadius, ResourceStrings.ResolveString(1898171492));

			if (endRadius < 0)
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898143235), endRadius, ResourceStrings.ResolveString(1898171492));

			SetCoords(new(6)
			{
				startCenter.X, startCenter.Y, startRadius,
				endCenter.X, endCenter.Y, endRadius
			});
		}

		public PdfRadialShading(PdfPoint startCenter, double startRadius, PdfPoint endCenter, double endRadius, params PdfShadingColor[] colors)
			: this(startCenter, startRadius, endCenter, endRadius, (IList<PdfShadingColor>)colors)
		{
		}

		/// <summary>
		/// Two-stop form: startColor at position 0 and endColor at position 1.
		/// </summary>
		public PdfRadialShading(PdfPoint startCenter, double startRadius, PdfPoint endCenter, double endRadius, PdfColor startColor, PdfColor endColor)
			: this(startCenter, startRadius, endCenter, endRadius, new PdfShadingColor[] { new(startColor, 0), new(endColor, 1) })
		{
		}

		public override PdfShadingType ShadingType => PdfShadingType.Radial;

		/// <summary>
		/// Replaces the whole Coords entry with values.auyh obtained through GetWritable(false).
		/// </summary>
		void SetCoords(ColorValues values) => blik.SetEntry(CoordsProperty, values.auyh.GetWritable(false));

		public PdfPoint StartCenter
		{
			get
			{
				var values = blhm();
				return new(values[0], values[1]);
			}

			// When the current array has an indirect source, a new six-value array is written with
			// only these slots changed; otherwise the slots are edited in place. Each Coords
			// setter below follows this rule.
			set
			{
				var values = blhm();

				if (values.Source.HasIndirect())
				{
					SetCoords(new(6)
					{
						value.X, value.Y,
						values[2], values[3], values[4], values[5]
					});
				}
				else
				{
					values[0] = value.X;
					values[1] = value.Y;
				}
			}
		}

		public double StartRadius
		{
			get => blhm()[2];

			set
			{
				// Zero is accepted, since only negative radii throw.
				if (value < 0)
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898143273), value, FormatHelpers.FormatKey(ResourceStrings.ResolveString(1898143324)));

				var values = blhm();

				if (values.Source.HasIndirect())
				{
					SetCoords(new(6)
					{
						values[0], values[1], value, values[3], values[4], values[5]
					});
				}
				else
				{
					values[2] = value;
				}
			}
		}

		public PdfPoint EndCenter
		{
			get
			{
				var values = blhm();
				return new(values[3], values[4]);
			}

			set
			{
				var values = blhm();

				if (values.Source.HasIndirect())
				{
					SetCoords(new(6)
					{
						values[0], values[1], values[2], value.X, value.Y, values[5]
					});
				}
				else
				{
					values[3] = value.X;
					values[4] = value.Y;
				}
			}
		}

		public double EndRadius
		{
			get => blhm()[5];

			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898143310), value, FormatHelpers.FormatKey(ResourceStrings.ResolveString(1898143297)));

				var values = blhm();

				if (values.Source.HasIndirect())
				{
					SetCoords(new(6)
					{
						values[0], values[1], values[2], values[3], values[4],
						value
					});
				}
				else
				{
					values[5] = value;
				}
			}
		}

		public PdfNumberRange Domain
		{
			set
			{
				// The unit range is passed as null, and any other range is passed as a one-element
				// range collection.
				blik.SetEntry(DomainProperty, value == PdfNumberRange.UnitRange ? null : new PdfNumberRangeCollection(1)
				{
					value
				}.items);
			}
		}

		public IList<PdfFunction>? Function
		{
			get => bliq(FunctionProperty);

			// A null or empty list throws ArgumentNullException, so the Function entry cannot be
			// set to nothing through this setter.
			set => blir(FunctionProperty, value is not null && value.Count != 0 ? value : throw new ArgumentNullException(ResourceStrings.ResolveString(1898143345)), 1);
		}

		void SetExtend(PdfBooleanArray extend)
		{
			// Null clears the entry, and a pair of two false flags is also stored as null. A count
			// other than 2 throws ArgumentException, and any other pair is stored as a writable
			// array.
			blik.SetEntry(ExtendProperty, extend is null ? null : extend.Count != 2 ? throw new ArgumentException(FormatHelpers.FormatIndex(2), ResourceStrings.ResolveString(1898143332)) : !extend[0] && !extend[1] ? null :
				extend.albo.GetWritable(false));
		}

		public bool ExtendStartCircle
		{
			get => blho()?[0] ?? false;

			// Rebuilds the pair with the current end flag, so both setters go through SetExtend's
			// null-when-both-false rule.
			set => SetExtend(new()
			{
				value,
				ExtendEndCircle
			});
		}

		public bool ExtendEndCircle
		{
			get => blho()?[1] ?? false;

			set => SetExtend(new()
			{
				ExtendStartCircle,
				value
			});
		}

		/// <summary>
		/// Radii of 0 and 0 draw nothing, and in that case, or when the quadratic's leading term is
		/// zero, srl is returned instead of a solver.
		/// </summary>
		private protected override CurveIntersector CreateShadingSolver()
		{
			var startRadius = StartRadius;
			var endRadius = EndRadius;

			if (startRadius == 0 && endRadius == 0)
				return CurveIntersector.srl;

			var radialShadingSolver = new RadialShadingSolver(StartCenter, startRadius, EndCenter, endRadius, Domain, FunctionEvaluatorFactory.pgr(Function), ExtendStartCircle, ExtendEndCircle);

			if (radialShadingSolver.IsDegenerate())
				return CurveIntersector.srl;

			return radialShadingSolver;
		}

		/// <summary>
		/// For a point p, solves |p - c0 - t·d|² = (r0 + t·dr)² for t, where c0 is the start
		/// center, d is the center delta and dr is the radius delta. Expanding gives A·t² - 2b·t +
		/// c = 0, and the constructor precomputes the terms that do not depend on p.
		/// </summary>
		sealed class RadialShadingSolver : RadialSolverBase
		{
			readonly double startX;
			readonly double startY;
			readonly double startRadius;
			readonly double deltaX;
			readonly double deltaY;
			readonly double deltaRadius;
			readonly double startRadiusSquared;
			readonly double startRadiusDelta;
			readonly double quadraticA;

			public RadialShadingSolver(PdfPoint startCenter, double startRadius, PdfPoint endCenter, double endRadius, PdfNumberRange domain, FunctionEvaluator function, bool extendStart, bool extendEnd)
				: base(domain, function, extendStart, extendEnd)
			{
				startX = startCenter.X;
				startY = startCenter.Y;
				this.startRadius = startRadius;
				deltaX = endCenter.X - startX;
				deltaY = endCenter.Y - startY;
				deltaRadius = endRadius - this.startRadius;
				startRadiusSquared = startRadius * startRadius;
				startRadiusDelta = startRadius * deltaRadius;
				// A = |d|² - dr², the t² coefficient. When it is zero the equation is no longer
				// quadratic, and IsDegenerate reports that case.
				quadraticA = deltaX * deltaX + deltaY * deltaY - deltaRadius * deltaRadius;
			}

			public bool IsDegenerate() => quadraticA == 0;

			/// <summary>
			/// Example: start (0,0) with r=0, end (0,0) with r=10, and point (5,0). Then A=-100,
			/// b=0, c=25 and disc=2500, which gives roots -0.5 and 0.5, and the larger root 0.5 is
			/// returned (a circle of radius 5).
			/// </summary>
			protected override bool TrySolve(double x, double y, out double t)
			{
				var bx = x - startX;
				double t0, t1;
				var by = y - startY;
				var b = bx * deltaX + by * deltaY + startRadiusDelta;
				double disc, rt;
				var c = bx * bx + by * by - startRadiusSquared;

				disc = b * b - quadraticA * c;

				// A negative discriminant means no circle of the family passes through the point,
				// so no t is produced.
				if (disc < 0)
				{
					t = double.NaN;
					return false;
				}

				rt = Math.Sqrt(disc);
				t0 = (b + rt) / quadraticA;
				t1 = (b - rt) / quadraticA;

				// Orders the roots so that t1 is the larger one and is tried first.
				if (t0 > t1)
				{
					var temp = t1;
					t1 = t0;
					t0 = temp;
				}

				if (t1 >= 0)
				{
					// Roots above 1 are accepted only when akig is set, and only a root whose
					// radius r0 + t·dr is non-negative is used.
					if (t1 <= 1 || akig)
					{
						if (startRadius + t1 * deltaRadius >= 0)
						{
							t = t1;
							return true;
						}
					}
				}

				if (t0 >= 0)
				{
					if (t0 <= 1 || akig)
					{
						if (startRadius + t0 * deltaRadius >= 0)
						{
							t = t0;
							return true;
						}
					}
				}

				// Negative roots are used only when akif is set, still with a non-negative radius,
				// and t0 is tried before t1.
				if (t0 < 0 && akif && startRadius + t0 * deltaRadius >= 0)
				{
					t = t0;
					return true;
				}

				if (t1 < 0 && akif && startRadius + t1 * deltaRadius >= 0)
				{
					t = t1;
					return true;
				}

				t = double.NaN;
				return false;
			}
		}
	}
}
