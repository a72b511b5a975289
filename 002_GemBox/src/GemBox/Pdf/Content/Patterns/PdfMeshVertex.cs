/*
 * Represents a mesh-shading vertex as a point plus either a full PdfColor or a single color
 * parameter, where a NaN parameter marks the color form. The constructors and internal setters
 * keep the two forms exclusive: setting a color resets the parameter to NaN, and setting a
 * parameter clears the color. Color and ColorParameter each throw when asked for the form the
 * vertex does not hold. WriteColorComponents and ResolveColor turn either form into color
 * components, evaluating a function for parametric vertices, and equality and hashing look only at
 * the form in use.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Patterns
{
	public struct PdfMeshVertex : IEquatable<PdfMeshVertex>, IFormattable
	{
		/// <summary>
		/// One-element input buffer reused by WriteColorComponents across calls on the same thread;
		/// ThreadStatic gives each thread its own array, so concurrent evaluations do not overwrite
		/// each other's input.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never), ThreadStatic]
		static double[]? sharedValues;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfPoint vertexPoint;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfColor vertexColor;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double vertexColorParameter;

		public PdfMeshVertex(PdfPoint point, PdfColor color)
		{
			vertexPoint = point;
			vertexColor = color;
			vertexColorParameter = double.NaN;
		}

		public PdfMeshVertex(double x, double y, PdfColor color)
			: this(new(x, y), color)
		{
		}

		public PdfMeshVertex(PdfPoint point, double colorParameter)
		{
			vertexPoint = point;
			vertexColor = default;
			vertexColorParameter = PdfNumber.botd(colorParameter);
		}

		public PdfMeshVertex(double x, double y, double colorParameter)
			: this(new(x, y), colorParameter)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly IFormatProvider InvariantFormat = NumberFormatInfo.InvariantInfo;

		/// <summary>
		/// Creates the buffer on the first call on each thread, because a ThreadStatic field starts
		/// null on every thread.
		/// </summary>
		static double[] GetSharedValues()
		{
			var singleValue = sharedValues;
			if (singleValue is null)
				sharedValues = singleValue = new double[1];

			return singleValue;
		}

		public PdfPoint Point => vertexPoint;

		internal void SetPoint(PdfPoint point) => vertexPoint = point;

		public bool IsColorParametric => !double.IsNaN(vertexColorParameter);

		public PdfColor Color => IsColorParametric ? throw new InvalidOperationException(ResourceStrings.ResolveString(1898141860)) : vertexColor;

		internal void SetColor(PdfColor color)
		{
			vertexColor = color;
			vertexColorParameter = double.NaN;
		}

		public double ColorParameter => IsColorParametric ? vertexColorParameter : throw new InvalidOperationException(ResourceStrings.ResolveString(1898142038));

		internal void SetColorParameter(double value)
		{
			vertexColor = default;
			vertexColorParameter = PdfNumber.botd(value);
		}

		/// <summary>
		/// With a function, the parameter is placed in the shared buffer and the function writes
		/// its outputs into results, and ColorParameter throws if the vertex is not parametric.
		/// Without a function, the stored color's values are copied into results.
		/// </summary>
		internal void WriteColorComponents(FunctionEvaluator? colorFunction, Span<double> results)
		{
			if (colorFunction != null)
			{
				var values = GetSharedValues();
				values[0] = ColorParameter;

				colorFunction.ahvp(values, results);
			}
			else
			{
				vertexColor.blle().CopyValuesTo(results);
			}
		}

		/// <summary>
		/// For a parametric vertex, evaluates the shading's function into a stack buffer sized by
		/// ColorantCount, for example 3 values for a three-colorant space, and wraps them as a
		/// color in that space; a color vertex returns Color unchanged.
		/// </summary>
		internal PdfColor ResolveColor(PdfMeshShading shading)
		{
			if (IsColorParametric)
			{
				var colorFunction = FunctionEvaluatorFactory.pgr(shading.Function);
				var colorSpace = shading.ColorSpace!;

				Span<double> values = stackalloc double[colorSpace.ColorantCount];
				WriteColorComponents(colorFunction, values);

				return new(colorSpace, ColorValue4.CreateFromSpan(values, null));
			}

			return Color;
		}

		public string ToString(string? format, IFormatProvider? formatProvider) =>
			string.Format(formatProvider, ResourceStrings.ResolveString(1898142204),
				Point.X.ToString(format, formatProvider),
				Point.Y.ToString(format, formatProvider),
				IsColorParametric ? ResourceStrings.ResolveString(1898142176) + vertexColorParameter.ToString(format, formatProvider) : vertexColor.ToString(format, formatProvider));

		public override string ToString() => ToString(null, null);

		/// <summary>
		/// A parametric vertex compares parameters only, and the other's NaN fails that comparison,
		/// so it never equals a color vertex. Two color vertices compare their colors.
		/// </summary>
		public bool Equals(PdfMeshVertex other)
		{
			if (!vertexPoint.Equals(other.vertexPoint))
				return false;

			if (!double.IsNaN(vertexColorParameter))
				return vertexColorParameter.Equals(other.vertexColorParameter);

			if (!double.IsNaN(other.vertexColorParameter))
				return false;

			return vertexColor.Equals(other.vertexColor);
		}

		public override bool Equals(object? obj) => obj is PdfMeshVertex other ? Equals(other) : false;

		/// <summary>
		/// Hashes the same field that Equals compares, so equal vertices produce equal hashes.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(vertexPoint.GetHashCode(), double.IsNaN(vertexColorParameter) ? vertexColor.GetHashCode() : vertexColorParameter.GetHashCode());

		public static bool operator ==(PdfMeshVertex first, PdfMeshVertex second) => first.Equals(second);

		public static bool operator !=(PdfMeshVertex first, PdfMeshVertex second) => !(first == second);
	}
}
