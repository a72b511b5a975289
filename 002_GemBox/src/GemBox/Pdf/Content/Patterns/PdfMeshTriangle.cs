/*
 * Exposes one triangle of a mesh shading as a view over the shading's data. The struct holds the
 * owning shading, a shared-edge value and three integer offsets, and it reads and writes each
 * vertex through the shading instead of keeping a copy. Each vertex's point is at its offset, and
 * its color, or its single color parameter when the shading has a function, is at that offset plus
 * 2. The pattern-factory method turns the three vertices into a triangle shading element, or into
 * null when the triangle has no area.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;

namespace GemBox.Pdf.Content.Patterns
{
	public readonly struct PdfMeshTriangle :
		IPatternFactory
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfMeshShading shading;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfMeshSharedEdge sharedEdge;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int vertex0Index;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int vertex1Index;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int vertex2Index;

		internal PdfMeshTriangle(PdfMeshShading shading, PdfMeshSharedEdge sharedEdge, int vertex0Source, int vertex1Source, int vertex2Source)
		{
			this.shading = shading;
			this.sharedEdge = sharedEdge;
			vertex0Index = vertex0Source;
			vertex1Index = vertex1Source;
			vertex2Index = vertex2Source;
		}

		internal PdfMeshShading GetShading() => shading;

		public PdfMeshSharedEdge SharedEdge => sharedEdge;

		public PdfMeshVertex Vertex0
		{
			// With a function, the vertex is built from GetValueOrNaN, and a NaN there yields a
			// non-parametric vertex; otherwise it is built from the stored color.
			get => shading.HasFunction() ?
				new(shading.GetPoint(vertex0Index), shading.GetValueOrNaN(vertex0Index + 2)) :
				new(shading.GetPoint(vertex0Index), shading.GetColor(vertex0Index + 2));
		}

		/// <summary>
		/// The point is written first, then HasFunction picks the rule: a function-based shading
		/// accepts only parametric vertices and a color-based one only non-parametric ones, and a
		/// mismatch throws ArgumentException.
		/// </summary>
		internal void SetVertex0(PdfMeshVertex vertex)
		{
			shading.SetPoint(vertex0Index, vertex.Point);

			if (shading.HasFunction())
			{
				if (!vertex.IsColorParametric)
					throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898141780));

				shading.SetValueChecked(vertex0Index + 2, vertex.ColorParameter);
			}
			else
			{
				if (vertex.IsColorParametric)
					throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898141780));

				shading.SetColor(vertex0Index + 2, vertex.Color);
			}
		}

		/// <summary>
		/// Same layout and same rules as Vertex0 and SetVertex0, using vertex1Index.
		/// </summary>
		public PdfMeshVertex Vertex1
		{
			get => shading.HasFunction() ?
				new(shading.GetPoint(vertex1Index), shading.GetValueOrNaN(vertex1Index + 2)) :
				new(shading.GetPoint(vertex1Index), shading.GetColor(vertex1Index + 2));
		}

		internal void SetVertex1(PdfMeshVertex vertex)
		{
			shading.SetPoint(vertex1Index, vertex.Point);

			if (shading.HasFunction())
			{
				if (!vertex.IsColorParametric)
					throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898141770));

				shading.SetValueChecked(vertex1Index + 2, vertex.ColorParameter);
			}
			else
			{
				if (vertex.IsColorParametric)
					throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898141770));

				shading.SetColor(vertex1Index + 2, vertex.Color);
			}
		}

		/// <summary>
		/// Same layout and same rules as Vertex0 and SetVertex0, using vertex2Index.
		/// </summary>
		public PdfMeshVertex Vertex2
		{
			get => shading.HasFunction() ?
				new(shading.GetPoint(vertex2Index), shading.GetValueOrNaN(vertex2Index + 2)) :
				new(shading.GetPoint(vertex2Index), shading.GetColor(vertex2Index + 2));
		}

		internal void SetVertex2(PdfMeshVertex vertex)
		{
			shading.SetPoint(vertex2Index, vertex.Point);

			if (shading.HasFunction())
			{
				if (!vertex.IsColorParametric)
					throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898141816));

				shading.SetValueChecked(vertex2Index + 2, vertex.ColorParameter);
			}
			else
			{
				if (vertex.IsColorParametric)
					throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898141816));

				shading.SetColor(vertex2Index + 2, vertex.Color);
			}
		}

		public override string ToString() =>
			string.Format(PdfMeshVertex.InvariantFormat, ResourceStrings.ResolveString(1898141806), SharedEdge, Vertex0.ToString(ResourceStrings.ResolveString(1898142622), PdfMeshVertex.InvariantFormat), Vertex1.ToString(ResourceStrings.ResolveString(1898142622), PdfMeshVertex.InvariantFormat), Vertex2.ToString(ResourceStrings.ResolveString(1898142622), PdfMeshVertex.InvariantFormat));

		/// <summary>
		/// Reads all three vertices once, then builds either a full-color element or a parametric
		/// element that evaluates colorFunction.
		/// </summary>
		MeshElement IPatternFactory.__ncb055eb65bc5506eeab183ff(bool colorParametersOnly, FunctionEvaluator colorFunction, PdfColorSpace colorSpace, object contextCast)
		{
			var vertex0 = Vertex0;
			var vertex1 = Vertex1;
			var vertex2 = Vertex2;

			var x0 = vertex0.Point.X;
			var y0 = vertex0.Point.Y;
			var x1 = vertex1.Point.X;
			var y1 = vertex1.Point.Y;
			var x2 = vertex2.Point.X;
			var y2 = vertex2.Point.Y;

			// Edge vectors from vertex 0: (a1, b1) points to vertex 1 and (-a2, -b2) points to
			// vertex 2.
			var a1 = x1 - x0;
			var a2 = x0 - x2;
			var b1 = y1 - y0;
			var b2 = y0 - y2;

			// Determinant of the two edges, zero for collinear or coincident vertices:
			// (0,0),(1,0),(0,1) gives a1=1, a2=0, b1=0, b2=-1 and den=1, while (0,0),(1,1),(2,2)
			// gives -2*1-1*(-2)=0.
			var den = a2 * b1 - a1 * b2;

			// Singular matrix = degenerate shading.
			if (den == 0d)
				return null;

			// From here den holds the reciprocal, and both element types receive that value.
			den = 1 / den;

			// Each vertex's Color goes through colorSpace into a double array, and Color throws
			// InvalidOperationException on a parametric vertex, so this branch needs color
			// vertices.
			if (!colorParametersOnly)
				return new FunctionalTriangleShading(den, x0, y0,
					x1, y1, x2, y2,
					a1, a2, b1, b2,
					colorSpace.__ndefcc1a5e2eba4bb00684d1e(vertex0.Color.blle()).ToDoubleArray(),
					colorSpace.__ndefcc1a5e2eba4bb00684d1e(vertex1.Color.blle()).ToDoubleArray(),
					colorSpace.__ndefcc1a5e2eba4bb00684d1e(vertex2.Color.blle()).ToDoubleArray());

			// Passes the three scalar parameters with colorFunction; ColorParameter throws on a
			// non-parametric vertex.
			return new ParametricTriangleShading(den, x0, y0,
				x1, y1, x2, y2,
				a1, a2, b1, b2,
				vertex0.ColorParameter, vertex1.ColorParameter, vertex2.ColorParameter, colorFunction);
		}
	}
}
