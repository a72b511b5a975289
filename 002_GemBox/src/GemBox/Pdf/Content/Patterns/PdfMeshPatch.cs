/*
 * Exposes one patch of a Coons or tensor-product patch mesh as a view over the flat value storage
 * of its owning shading. Every point and colour is read or written through that shading at an
 * offset worked out from the patch's DataOffset. The first edge's points (00 to 03) and colours 00
 * and 03 use indexes given at construction. The remaining boundary points, the tensor inner points
 * and colours 33 and 30 are found by fixed strides that depend on the shared-edge kind, the
 * shading type and the colour component count. Inner points are interpolated from the twelve
 * boundary points when not stored, and CreateElement turns the four corners into a coloured or
 * parametric patch function for rendering.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using GemBox.Pdf.Content.Colors;

namespace GemBox.Pdf.Content.Patterns
{
    /// <summary>
    /// Represents a patch of a Coons patch mesh or tensor-product patch mesh shading.
    /// </summary>
    public struct PdfMeshPatch : IPatternFactory
    {
        /// <summary>
        /// Every coordinate and colour lives in this shading. The struct holds only offsets into
        /// it, so the internal setters change the shading's data rather than any copy kept here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfMeshShading shading;

        /// <summary>
        /// Start of this patch's block in the shading's value storage. The shared-edge kind is read
        /// at this offset, and every stride-based point and colour offset is measured from it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int DataOffset;

        /// <summary>
        /// The first edge's point offsets and colours 00 and 03 are passed in rather than computed
        /// from DataOffset. So this edge is located independently of the stride layout used for the
        /// rest of the patch.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Point00Index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Point01Index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Point02Index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Point03Index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Color00Index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Color03Index;

        /// <summary>
        /// Stores the shading and the indexes without checking them against the shading's data or
        /// its type.
        /// </summary>
        internal PdfMeshPatch(PdfMeshShading shading, int dataOffset, int point00Index, int point01Index, int point02Index, int point03Index, int color00Index, int color03Index)
        {
            this.shading = shading;

            this.DataOffset = dataOffset;
            this.Point00Index = point00Index;
            this.Point01Index = point01Index;
            this.Point02Index = point02Index;
            this.Point03Index = point03Index;
            this.Color00Index = color00Index;
            this.Color03Index = color03Index;
        }

        /// <summary>
        /// Skips the one value at DataOffset. For a non-shared patch it also skips eight more
        /// values, while a shared patch starts its own points right after that single value.
        /// Example: DataOffset 40 gives 49 when non-shared and 41 when shared.
        /// </summary>
        private int GetPointBaseOffset()
        {
            return this.DataOffset + (this.SharedEdge == PdfMeshSharedEdge.NonShared ? 9 : 1);
        }

        internal PdfMeshShading GetShading()
        {
            return this.shading;
        }

        /// <summary>
        /// The boundary points follow the base in the order 13, 23, 33, 32, 31, 30, 20, 10, each
        /// taking an x/y pair. So the offsets step by 2 from +0 to +14, and these eight points span
        /// 16 values.
        /// </summary>
        internal int GetPoint13Offset()
        {
            return this.GetPointBaseOffset();
        }

        internal int GetPoint23Offset()
        {
            return this.GetPointBaseOffset() + 2;
        }

        internal int GetVertex33Offset()
        {
            return this.GetPointBaseOffset() + 4;
        }

        internal int GetPoint32Offset()
        {
            return this.GetPointBaseOffset() + 6;
        }

        internal int GetPoint31Offset()
        {
            return this.GetPointBaseOffset() + 8;
        }

        internal int GetVertex30Offset()
        {
            return this.GetPointBaseOffset() + 10;
        }

        internal int GetPoint20Offset()
        {
            return this.GetPointBaseOffset() + 12;
        }

        internal int GetPoint10Offset()
        {
            return this.GetPointBaseOffset() + 14;
        }

        /// <summary>
        /// Inner points 11, 12, 22 and 21 come after the sixteen boundary values, at +16 to +22,
        /// and exist only for tensor-product meshes. For any other shading type, this method and
        /// the three like it throw InvalidOperationException.
        /// </summary>
        internal int GetPoint11Offset()
        {
            if (this.shading.ShadingType != PdfShadingType.TensorPatchMesh)
            {
                throw new InvalidOperationException();
            }

            return this.GetPointBaseOffset() + 16;
        }

        internal int GetPoint12Offset()
        {
            if (this.shading.ShadingType != PdfShadingType.TensorPatchMesh)
            {
                throw new InvalidOperationException();
            }

            return this.GetPointBaseOffset() + 18;
        }

        internal int GetPoint22Offset()
        {
            if (this.shading.ShadingType != PdfShadingType.TensorPatchMesh)
            {
                throw new InvalidOperationException();
            }

            return this.GetPointBaseOffset() + 20;
        }

        internal int GetPoint21Offset()
        {
            if (this.shading.ShadingType != PdfShadingType.TensorPatchMesh)
            {
                throw new InvalidOperationException();
            }

            return this.GetPointBaseOffset() + 22;
        }

        /// <summary>
        /// Colours follow all point values: 1 + 16 = 17 for Coons or 1 + 24 = 25 for tensor meshes.
        /// A non-shared patch adds its eight extra values plus two colours of GetComponentCount()
        /// values each. Example: a non-shared Coons patch with three components gives 25 + 2 * 3,
        /// so colour 33 sits at DataOffset + 31.
        /// </summary>
        private int GetColorBaseOffset()
        {
            return this.DataOffset + (this.SharedEdge == PdfMeshSharedEdge.NonShared
                ? (this.shading.ShadingType == PdfShadingType.TensorPatchMesh ? 33 : 25) + 2 * this.shading.GetComponentCount()
                : this.shading.ShadingType == PdfShadingType.TensorPatchMesh ? 25 : 17);
        }

        internal int GetColor33Offset()
        {
            return this.GetColorBaseOffset();
        }

        /// <summary>
        /// Colour 30 comes directly after colour 33, one component block later. In the
        /// three-component example above that is DataOffset + 34.
        /// </summary>
        internal int GetColor30Offset()
        {
            return this.GetColorBaseOffset() + this.shading.GetComponentCount();
        }

        /// <summary>
        /// Gets how this patch shares an edge with the previous patch in the shading.
        /// </summary>
        public PdfMeshSharedEdge SharedEdge
        {
            // Read from the shading on every access, so both base-offset helpers recompute the
            // layout each time they are called.
            get { return this.shading.GetSharedEdge(this.DataOffset); }
        }

        /// <summary>
        /// Gets the corner vertex 00 of this patch.
        /// </summary>
        public PdfMeshVertex Vertex00
        {
            get
            {
                // When the shading has a function, the vertex carries a single colour parameter
                // from GetValueOrNaN instead of a colour. Every vertex getter makes the same
                // choice.
                return this.shading.HasFunction() ? new PdfMeshVertex(this.shading.GetPoint(this.Point00Index), this.shading.GetValueOrNaN(this.Color00Index)) : new PdfMeshVertex(this.shading.GetPoint(this.Point00Index), this.shading.GetColor(this.Color00Index));
            }
        }

        /// <summary>
        /// The point is written before the colour kind is checked, so a mismatched vertex throws
        /// ArgumentException after its point is already stored. A parametric vertex is required
        /// exactly when the shading has a function, and the other three vertex setters follow the
        /// same rule.
        /// </summary>
        internal void SetVertex00(PdfMeshVertex vertex)
        {
            this.shading.SetPoint(this.Point00Index, vertex.Point);

            if (this.shading.HasFunction())
            {
                if (!vertex.IsColorParametric)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898142367));
                }

                this.shading.SetValueChecked(this.Color00Index, vertex.ColorParameter);
            }
            else
            {
                if (vertex.IsColorParametric)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898142367));
                }

                this.shading.SetColor(this.Color00Index, vertex.Color);
            }
        }

        /// <summary>
        /// Gets the control point 01 of this patch.
        /// </summary>
        public PdfPoint Point01
        {
            get { return this.shading.GetPoint(this.Point01Index); }
        }

        internal void SetPoint01(PdfPoint point)
        {
            this.shading.SetPoint(this.Point01Index, point);
        }

        /// <summary>
        /// Gets the control point 02 of this patch.
        /// </summary>
        public PdfPoint Point02
        {
            get { return this.shading.GetPoint(this.Point02Index); }
        }

        internal void SetPoint02(PdfPoint point)
        {
            this.shading.SetPoint(this.Point02Index, point);
        }

        /// <summary>
        /// Gets the corner vertex 03 of this patch.
        /// </summary>
        public PdfMeshVertex Vertex03
        {
            get
            {
                return this.shading.HasFunction() ? new PdfMeshVertex(this.shading.GetPoint(this.Point03Index), this.shading.GetValueOrNaN(this.Color03Index)) : new PdfMeshVertex(this.shading.GetPoint(this.Point03Index), this.shading.GetColor(this.Color03Index));
            }
        }

        internal void SetVertex03(PdfMeshVertex vertex)
        {
            this.shading.SetPoint(this.Point03Index, vertex.Point);

            if (this.shading.HasFunction())
            {
                if (!vertex.IsColorParametric)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898142350));
                }

                this.shading.SetValueChecked(this.Color03Index, vertex.ColorParameter);
            }
            else
            {
                if (vertex.IsColorParametric)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898142350));
                }

                this.shading.SetColor(this.Color03Index, vertex.Color);
            }
        }

        /// <summary>
        /// Gets the control point 13 of this patch.
        /// </summary>
        public PdfPoint Point13
        {
            // Unlike points 01 and 02, this offset comes from the stride helpers, which reread
            // SharedEdge on each call.
            get { return this.shading.GetPoint(this.GetPoint13Offset()); }
        }

        internal void SetPoint13(PdfPoint point)
        {
            this.shading.SetPoint(this.GetPoint13Offset(), point);
        }

        /// <summary>
        /// Gets the control point 23 of this patch.
        /// </summary>
        public PdfPoint Point23
        {
            get { return this.shading.GetPoint(this.GetPoint23Offset()); }
        }

        internal void SetPoint23(PdfPoint point)
        {
            this.shading.SetPoint(this.GetPoint23Offset(), point);
        }

        /// <summary>
        /// Gets the corner vertex 33 of this patch.
        /// </summary>
        public PdfMeshVertex Vertex33
        {
            get
            {
                return this.shading.HasFunction() ? new PdfMeshVertex(this.shading.GetPoint(this.GetVertex33Offset()), this.shading.GetValueOrNaN(this.GetColor33Offset())) : new PdfMeshVertex(this.shading.GetPoint(this.GetVertex33Offset()), this.shading.GetColor(this.GetColor33Offset()));
            }
        }

        /// <summary>
        /// Both the point and colour offsets of corner 33 are derived, so changing the shared-edge
        /// kind or component count moves where this setter writes.
        /// </summary>
        internal void SetVertex33(PdfMeshVertex vertex)
        {
            this.shading.SetPoint(this.GetVertex33Offset(), vertex.Point);

            if (this.shading.HasFunction())
            {
                if (!vertex.IsColorParametric)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898142397));
                }

                this.shading.SetValueChecked(this.GetColor33Offset(), vertex.ColorParameter);
            }
            else
            {
                if (vertex.IsColorParametric)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898142397));
                }

                this.shading.SetColor(this.GetColor33Offset(), vertex.Color);
            }
        }

        /// <summary>
        /// Gets the control point 32 of this patch.
        /// </summary>
        public PdfPoint Point32
        {
            get { return this.shading.GetPoint(this.GetPoint32Offset()); }
        }

        internal void SetPoint32(PdfPoint point)
        {
            this.shading.SetPoint(this.GetPoint32Offset(), point);
        }

        /// <summary>
        /// Gets the control point 31 of this patch.
        /// </summary>
        public PdfPoint Point31
        {
            get { return this.shading.GetPoint(this.GetPoint31Offset()); }
        }

        internal void SetPoint31(PdfPoint point)
        {
            this.shading.SetPoint(this.GetPoint31Offset(), point);
        }

        /// <summary>
        /// Gets the corner vertex 30 of this patch.
        /// </summary>
        public PdfMeshVertex Vertex30
        {
            get
            {
                return this.shading.HasFunction() ? new PdfMeshVertex(this.shading.GetPoint(this.GetVertex30Offset()), this.shading.GetValueOrNaN(this.GetColor30Offset())) : new PdfMeshVertex(this.shading.GetPoint(this.GetVertex30Offset()), this.shading.GetColor(this.GetColor30Offset()));
            }
        }

        internal void SetVertex30(PdfMeshVertex vertex)
        {
            this.shading.SetPoint(this.GetVertex30Offset(), vertex.Point);

            if (this.shading.HasFunction())
            {
                if (!vertex.IsColorParametric)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898142380));
                }

                this.shading.SetValueChecked(this.GetColor30Offset(), vertex.ColorParameter);
            }
            else
            {
                if (vertex.IsColorParametric)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898142380));
                }

                this.shading.SetColor(this.GetColor30Offset(), vertex.Color);
            }
        }

        /// <summary>
        /// Gets the control point 20 of this patch.
        /// </summary>
        public PdfPoint Point20
        {
            get { return this.shading.GetPoint(this.GetPoint20Offset()); }
        }

        internal void SetPoint20(PdfPoint point)
        {
            this.shading.SetPoint(this.GetPoint20Offset(), point);
        }

        /// <summary>
        /// Gets the control point 10 of this patch.
        /// </summary>
        public PdfPoint Point10
        {
            get { return this.shading.GetPoint(this.GetPoint10Offset()); }
        }

        internal void SetPoint10(PdfPoint point)
        {
            this.shading.SetPoint(this.GetPoint10Offset(), point);
        }

        /// <summary>
        /// Gets the inner control point 11 of this patch.
        /// For a Coons patch mesh, and for a tensor-product patch mesh where the point is not stored, it is computed from the boundary points.
        /// </summary>
        public PdfPoint Point11
        {
            // A tensor mesh returns the stored point when HasValue finds one. Otherwise the
            // interpolated point is written back with SetPointRaw, so later reads return it as
            // stored data. A Coons mesh keeps no inner points and recomputes on every read;
            // getters 12, 22 and 21 work the same way.
            get
            {
                PdfPoint result;

                if (this.shading.ShadingType == PdfShadingType.TensorPatchMesh)
                {
                    if (this.shading.HasValue(this.GetPoint11Offset()))
                    {
                        result = this.shading.GetPoint(this.GetPoint11Offset());
                    }
                    else
                    {
                        this.shading.SetPointRaw(this.GetPoint11Offset(), result = PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint11()));
                    }
                }
                else
                {
                    result = PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint11());
                }

                return result;
            }
        }

        /// <summary>
        /// Only tensor meshes store inner points. For a Coons mesh the call ends in
        /// InvalidOperationException and nothing is written.
        /// </summary>
        internal void SetPoint11(PdfPoint point)
        {
            var mesh = this.shading;
            var index = this.GetPoint11Offset();

            if (this.shading.ShadingType != PdfShadingType.TensorPatchMesh)
            {
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898142371));
            }

            mesh.SetPoint(index, point);
        }

        /// <summary>
        /// Gets the inner control point 12 of this patch.
        /// For a Coons patch mesh, and for a tensor-product patch mesh where the point is not stored, it is computed from the boundary points.
        /// </summary>
        public PdfPoint Point12
        {
            get
            {
                PdfPoint result;

                if (this.shading.ShadingType == PdfShadingType.TensorPatchMesh)
                {
                    if (this.shading.HasValue(this.GetPoint12Offset()))
                    {
                        result = this.shading.GetPoint(this.GetPoint12Offset());
                    }
                    else
                    {
                        this.shading.SetPointRaw(this.GetPoint12Offset(), result = PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint12()));
                    }
                }
                else
                {
                    result = PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint12());
                }

                return result;
            }
        }

        internal void SetPoint12(PdfPoint point)
        {
            var mesh = this.shading;
            var index = this.GetPoint12Offset();

            if (this.shading.ShadingType != PdfShadingType.TensorPatchMesh)
            {
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898142371));
            }

            mesh.SetPoint(index, point);
        }

        /// <summary>
        /// Gets the inner control point 22 of this patch.
        /// For a Coons patch mesh, and for a tensor-product patch mesh where the point is not stored, it is computed from the boundary points.
        /// </summary>
        public PdfPoint Point22
        {
            get
            {
                PdfPoint result;

                if (this.shading.ShadingType == PdfShadingType.TensorPatchMesh)
                {
                    if (this.shading.HasValue(this.GetPoint22Offset()))
                    {
                        result = this.shading.GetPoint(this.GetPoint22Offset());
                    }
                    else
                    {
                        this.shading.SetPointRaw(this.GetPoint22Offset(), result = PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint22()));
                    }
                }
                else
                {
                    result = PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint22());
                }

                return result;
            }
        }

        internal void SetPoint22(PdfPoint point)
        {
            var mesh = this.shading;
            var index = this.GetPoint22Offset();

            if (this.shading.ShadingType != PdfShadingType.TensorPatchMesh)
            {
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898142371));
            }

            mesh.SetPoint(index, point);
        }

        /// <summary>
        /// Gets the inner control point 21 of this patch.
        /// For a Coons patch mesh, and for a tensor-product patch mesh where the point is not stored, it is computed from the boundary points.
        /// </summary>
        public PdfPoint Point21
        {
            get
            {
                PdfPoint result;

                if (this.shading.ShadingType == PdfShadingType.TensorPatchMesh)
                {
                    if (this.shading.HasValue(this.GetPoint21Offset()))
                    {
                        result = this.shading.GetPoint(this.GetPoint21Offset());
                    }
                    else
                    {
                        this.shading.SetPointRaw(this.GetPoint21Offset(), result = PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint21()));
                    }
                }
                else
                {
                    result = PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint21());
                }

                return result;
            }
        }

        internal void SetPoint21(PdfPoint point)
        {
            var mesh = this.shading;
            var index = this.GetPoint21Offset();

            if (this.shading.ShadingType != PdfShadingType.TensorPatchMesh)
            {
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898142371));
            }

            mesh.SetPoint(index, point);
        }

        /// <summary>
        /// Corner 00 with neighbours 01 and 10, near corners 03 and 30, far points 31 and 13, and
        /// opposite corner 33. Example: with each point pij at (i, j) the sum is 0 + 6(1,1) -
        /// 2(3,3) + 3(4,4) - (3,3) = (9,9), and dividing by 9 gives (1,1).
        /// </summary>
        internal Vector2 InterpolateInnerPoint11()
        {
            return this.Interpolate(this.Point00Index, this.Point01Index, this.GetPoint10Offset(), this.Point03Index, this.GetVertex30Offset(), this.GetPoint31Offset(), this.GetPoint13Offset(), this.GetVertex33Offset());
        }

        /// <summary>
        /// The same weights anchored at corner 03: neighbours 02 and 13 take 6, corners 00 and 33
        /// take -2, points 32 and 10 take 3, and corner 30 takes -1.
        /// </summary>
        internal Vector2 InterpolateInnerPoint12()
        {
            return this.Interpolate(this.Point03Index, this.Point02Index, this.GetPoint13Offset(), this.Point00Index, this.GetVertex33Offset(), this.GetPoint32Offset(), this.GetPoint10Offset(), this.GetVertex30Offset());
        }

        /// <summary>
        /// Anchored at corner 33: neighbours 32 and 23, corners 30 and 03, points 02 and 20, and
        /// opposite corner 00.
        /// </summary>
        internal Vector2 InterpolateInnerPoint22()
        {
            return this.Interpolate(this.GetVertex33Offset(), this.GetPoint32Offset(), this.GetPoint23Offset(), this.GetVertex30Offset(), this.Point03Index, this.Point02Index, this.GetPoint20Offset(), this.Point00Index);
        }

        /// <summary>
        /// Anchored at corner 30: neighbours 31 and 20, corners 33 and 00, points 01 and 23, and
        /// opposite corner 03.
        /// </summary>
        internal Vector2 InterpolateInnerPoint21()
        {
            return this.Interpolate(this.GetVertex30Offset(), this.GetPoint31Offset(), this.GetPoint20Offset(), this.GetVertex33Offset(), this.Point00Index, this.Point01Index, this.GetPoint23Offset(), this.Point03Index);
        }

        /// <summary>
        /// Always true for Coons meshes. For tensor meshes it is true only when every inner point
        /// equals its interpolation after conversion to PdfPoint. Reading Point11 to Point21 here
        /// stores any missing inner points, which then match, so a tensor patch with no stored
        /// inner points also yields true.
        /// </summary>
        internal bool HasCoonsInnerPoints()
        {
            return this.shading.ShadingType == PdfShadingType.CoonsPatchMesh || (this.Point11 == PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint11()) && this.Point12 == PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint12()) && this.Point22 == PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint22()) && this.Point21 == PdfConversionExtensions.ToPdfPoint(this.InterpolateInnerPoint21()));
        }

        /// <summary>
        /// Resolves the eight storage offsets to vectors and defers to the static overload.
        /// </summary>
        private Vector2 Interpolate(int corner, int adjacent1, int adjacent2, int near1, int near2, int far1, int far2, int opposite)
        {
            return Interpolate(this.shading.GetPoint(corner).ToVector2(), this.shading.GetPoint(adjacent1).ToVector2(), this.shading.GetPoint(adjacent2).ToVector2(), this.shading.GetPoint(near1).ToVector2(), this.shading.GetPoint(near2).ToVector2(), this.shading.GetPoint(far1).ToVector2(), this.shading.GetPoint(far2).ToVector2(), this.shading.GetPoint(opposite).ToVector2());
        }

        /// <summary>
        /// The weights add up to one (-4 + 12 - 4 + 6 - 1 = 9, then divided by 9). So moving all
        /// eight inputs by the same vector moves the result by that vector.
        /// </summary>
        private static Vector2 Interpolate(Vector2 corner, Vector2 adjacent1, Vector2 adjacent2, Vector2 near1, Vector2 near2, Vector2 far1, Vector2 far2, Vector2 opposite)
        {
            return (1f / 9) * ((-4f * corner) + (6f * (adjacent1 + adjacent2)) - (2f * (near1 + near2)) + (3f * (far1 + far2)) - opposite);
        }

        /// <summary>
        /// Builds geometry from this patch alone and turns the horizontal and vertical ranges into
        /// a rectangle at their minimums with their sizes. The value returned by ComputeBounds is
        /// not used here, unlike in CreateElement.
        /// </summary>
        internal PdfRect GetBounds()
        {
            ColorConstants horizontal;
            ColorConstants vertical;
            new PatchGeometry(in this).ComputeBounds(out horizontal, out vertical);
            return new PdfRect(horizontal.Minimum, vertical.Minimum, horizontal.GetSize(), vertical.GetSize());
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Lists the shared-edge kind and the corners in the order 00, 03, 33, 30. The same
            // PdfMeshVertex.InvariantFormat provider formats the outer string and each vertex.
            return string.Format(PdfMeshVertex.InvariantFormat, ResourceStrings.ResolveString(1898142516), this.SharedEdge, this.Vertex00.ToString(ResourceStrings.ResolveString(1898142622), PdfMeshVertex.InvariantFormat), this.Vertex03.ToString(ResourceStrings.ResolveString(1898142622), PdfMeshVertex.InvariantFormat), this.Vertex33.ToString(ResourceStrings.ResolveString(1898142622), PdfMeshVertex.InvariantFormat), this.Vertex30.ToString(ResourceStrings.ResolveString(1898142622), PdfMeshVertex.InvariantFormat));
        }

        /// <summary>
        /// Returns the object that CreateElement later casts to PatchParameters, so an object of
        /// another type passed there fails that cast.
        /// </summary>
        internal static object CreateDefaultParameters(bool useFunction)
        {
            return new PatchParameters(useFunction, 8, 0.05);
        }

        MeshElement IPatternFactory.CreateElement(bool isParametric, FunctionEvaluator function, PdfColorSpace colorSpace, object parameters)
        {
            // The four corners are read once, up front. Their points build the geometry, and the
            // colour branches below reuse the same vertices instead of rereading the shading.
            PdfMeshVertex vertex00 = this.Vertex00;
            PdfMeshVertex vertex03 = this.Vertex03;
            PdfMeshVertex vertex33 = this.Vertex33;
            PdfMeshVertex vertex30 = this.Vertex30;
            PatchGeometry geometry = new PatchGeometry(in this, vertex00.Point, vertex03.Point, vertex30.Point, vertex33.Point);
            PatchParameters patchParameters = (PatchParameters)parameters;

            ColorConstants horizontal;
            ColorConstants vertical;
            // When ComputeBounds reports true, no element is produced and the caller receives
            // null.
            if (geometry.ComputeBounds(out horizontal, out vertical))
            {
                return null;
            }

            // Each corner's colour is converted to device space separately, and the results are
            // passed in the order 00, 03, 33, 30. The parametric branch passes the four colour
            // parameters in that same order, together with the function that evaluates them.
            if (!isParametric)
            {
                double[] color00 = colorSpace.ConvertToDevice(vertex00.Color.GetComponents()).ToDoubleArray();
                double[] color03 = colorSpace.ConvertToDevice(vertex03.Color.GetComponents()).ToDoubleArray();
                double[] color33 = colorSpace.ConvertToDevice(vertex33.Color.GetComponents()).ToDoubleArray();
                double[] color30 = colorSpace.ConvertToDevice(vertex30.Color.GetComponents()).ToDoubleArray();
                return new ColoredPatchFunction(horizontal, vertical, in geometry, patchParameters, color00, color03, color33, color30);
            }

            return new ParametricPatchFunction(horizontal, vertical, in geometry, patchParameters, vertex00.ColorParameter, vertex03.ColorParameter, vertex33.ColorParameter, vertex30.ColorParameter, function);
        }
    }
}
