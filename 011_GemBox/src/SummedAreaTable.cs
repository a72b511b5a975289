internal partial struct SummedAreaTable<TPixel> : System.IDisposable where TPixel : unmanaged, IPixel<TPixel> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly FontMetrics3 Extents => ztd;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Point2 Origin => zte;

    [System.Runtime.CompilerServices.SpecialName]
    public System.ReadOnlyMemory<TPixel> Data() {
        // Returns zsx only after passing it to eqx.aswe.
        eqx.aswe(zsx);
        return zsx;
    }

    public void Dispose() {
        // ztc makes repeated calls do nothing. Because this is a struct, the flag and the nulled
        // fields belong to this copy only. A copy made earlier still holds the same objects, and
        // its Dispose would dispose them again.
        if (!ztc) {
            ztc = true;
            zsu?.Dispose();
            zsv?.Dispose();
            zsw?.Dispose();
            zsu = null;
            zsv = null;
            zsw = null;
            zta?.Dispose();
            zta = null;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int GetIndex(int red, int green, int blue, int alpha) {
        return (red << 15) + (red << 11) + (green << 10) + (red << 10) + (red << 6) + (green << 5) + ((red + green + blue << 5) + (red + green + blue + alpha));
    }

    /// <summary>
    /// Inclusion-exclusion over the 16 corners of a four-dimensional box. The red bounds are ztx
    /// (lower) and zty (upper), green uses ztz and zua, blue uses zub and zuc, and alpha uses zud
    /// and zue. Each lower bound used flips the sign, so when moments holds cumulative sums the
    /// result totals the cells above each lower bound and up to each upper bound.
    /// </summary>
    private static Accumulator Volume(ref IndexBox box, System.ReadOnlySpan<Accumulator> moments) {
        return moments[GetIndex(box.zty, box.zua, box.zuc, box.zue)] - moments[GetIndex(box.zty, box.zua, box.zuc, box.zud)] - moments[GetIndex(box.zty, box.zua, box.zub, box.zue)] + moments[GetIndex(box.zty, box.zua, box.zub, box.zud)] - moments[GetIndex(box.zty, box.ztz, box.zuc, box.zue)] + moments[GetIndex(box.zty, box.ztz, box.zuc, box.zud)] + moments[GetIndex(box.zty, box.ztz, box.zub, box.zue)] - moments[GetIndex(box.zty, box.ztz, box.zub, box.zud)] - moments[GetIndex(box.ztx, box.zua, box.zuc, box.zue)] + moments[GetIndex(box.ztx, box.zua, box.zuc, box.zud)] + moments[GetIndex(box.ztx, box.zua, box.zub, box.zue)] - moments[GetIndex(box.ztx, box.zua, box.zub, box.zud)] + moments[GetIndex(box.ztx, box.ztz, box.zuc, box.zue)] - moments[GetIndex(box.ztx, box.ztz, box.zuc, box.zud)] - moments[GetIndex(box.ztx, box.ztz, box.zub, box.zue)] + moments[GetIndex(box.ztx, box.ztz, box.zub, box.zud)];
    }

    /// <summary>
    /// Returns the eight Volume terms that use the lower bound on one axis, with Volume's signs.
    /// Direction 3 is red (ztx), 2 is green (ztz), 1 is blue (zub) and 0 is alpha (zud); any other
    /// value throws.
    /// </summary>
    private static Accumulator Bottom(ref IndexBox box, int direction, System.ReadOnlySpan<Accumulator> moments) => direction switch {
        3 => -moments[GetIndex(box.ztx, box.zua, box.zuc, box.zue)] + moments[GetIndex(box.ztx, box.zua, box.zuc, box.zud)] + moments[GetIndex(box.ztx, box.zua, box.zub, box.zue)] - moments[GetIndex(box.ztx, box.zua, box.zub, box.zud)] + moments[GetIndex(box.ztx, box.ztz, box.zuc, box.zue)] - moments[GetIndex(box.ztx, box.ztz, box.zuc, box.zud)] - moments[GetIndex(box.ztx, box.ztz, box.zub, box.zue)] + moments[GetIndex(box.ztx, box.ztz, box.zub, box.zud)],
        2 => -moments[GetIndex(box.zty, box.ztz, box.zuc, box.zue)] + moments[GetIndex(box.zty, box.ztz, box.zuc, box.zud)] + moments[GetIndex(box.zty, box.ztz, box.zub, box.zue)] - moments[GetIndex(box.zty, box.ztz, box.zub, box.zud)] + moments[GetIndex(box.ztx, box.ztz, box.zuc, box.zue)] - moments[GetIndex(box.ztx, box.ztz, box.zuc, box.zud)] - moments[GetIndex(box.ztx, box.ztz, box.zub, box.zue)] + moments[GetIndex(box.ztx, box.ztz, box.zub, box.zud)],
        1 => -moments[GetIndex(box.zty, box.zua, box.zub, box.zue)] + moments[GetIndex(box.zty, box.zua, box.zub, box.zud)] + moments[GetIndex(box.zty, box.ztz, box.zub, box.zue)] - moments[GetIndex(box.zty, box.ztz, box.zub, box.zud)] + moments[GetIndex(box.ztx, box.zua, box.zub, box.zue)] - moments[GetIndex(box.ztx, box.zua, box.zub, box.zud)] - moments[GetIndex(box.ztx, box.ztz, box.zub, box.zue)] + moments[GetIndex(box.ztx, box.ztz, box.zub, box.zud)],
        0 => -moments[GetIndex(box.zty, box.zua, box.zuc, box.zud)] + moments[GetIndex(box.zty, box.zua, box.zub, box.zud)] + moments[GetIndex(box.zty, box.ztz, box.zuc, box.zud)] - moments[GetIndex(box.zty, box.ztz, box.zub, box.zud)] + moments[GetIndex(box.ztx, box.zua, box.zuc, box.zud)] - moments[GetIndex(box.ztx, box.zua, box.zub, box.zud)] - moments[GetIndex(box.ztx, box.ztz, box.zuc, box.zud)] + moments[GetIndex(box.ztx, box.ztz, box.zub, box.zud)],
        _ => throw new System.ArgumentOutOfRangeException(StringLookup.ogo(-1326043887)),
    };

    /// <summary>
    /// Returns the eight terms with the chosen axis fixed at position, signed like Volume's
    /// upper-bound terms. Bottom(d) + Top(d, p) therefore equals the volume of the box with that
    /// axis's upper bound replaced by p, and with p at the box's upper bound it equals Volume.
    /// Directions are numbered as in Bottom.
    /// </summary>
    private static Accumulator Top(ref IndexBox box, int direction, int position, System.ReadOnlySpan<Accumulator> moments) => direction switch {
        3 => moments[GetIndex(position, box.zua, box.zuc, box.zue)] - moments[GetIndex(position, box.zua, box.zuc, box.zud)] - moments[GetIndex(position, box.zua, box.zub, box.zue)] + moments[GetIndex(position, box.zua, box.zub, box.zud)] - moments[GetIndex(position, box.ztz, box.zuc, box.zue)] + moments[GetIndex(position, box.ztz, box.zuc, box.zud)] + moments[GetIndex(position, box.ztz, box.zub, box.zue)] - moments[GetIndex(position, box.ztz, box.zub, box.zud)],
        2 => moments[GetIndex(box.zty, position, box.zuc, box.zue)] - moments[GetIndex(box.zty, position, box.zuc, box.zud)] - moments[GetIndex(box.zty, position, box.zub, box.zue)] + moments[GetIndex(box.zty, position, box.zub, box.zud)] - moments[GetIndex(box.ztx, position, box.zuc, box.zue)] + moments[GetIndex(box.ztx, position, box.zuc, box.zud)] + moments[GetIndex(box.ztx, position, box.zub, box.zue)] - moments[GetIndex(box.ztx, position, box.zub, box.zud)],
        1 => moments[GetIndex(box.zty, box.zua, position, box.zue)] - moments[GetIndex(box.zty, box.zua, position, box.zud)] - moments[GetIndex(box.zty, box.ztz, position, box.zue)] + moments[GetIndex(box.zty, box.ztz, position, box.zud)] - moments[GetIndex(box.ztx, box.zua, position, box.zue)] + moments[GetIndex(box.ztx, box.zua, position, box.zud)] + moments[GetIndex(box.ztx, box.ztz, position, box.zue)] - moments[GetIndex(box.ztx, box.ztz, position, box.zud)],
        0 => moments[GetIndex(box.zty, box.zua, box.zuc, position)] - moments[GetIndex(box.zty, box.zua, box.zub, position)] - moments[GetIndex(box.zty, box.ztz, box.zuc, position)] + moments[GetIndex(box.zty, box.ztz, box.zub, position)] - moments[GetIndex(box.ztx, box.zua, box.zuc, position)] + moments[GetIndex(box.ztx, box.zua, box.zub, position)] + moments[GetIndex(box.ztx, box.ztz, box.zuc, position)] - moments[GetIndex(box.ztx, box.ztz, box.zub, position)],
        _ => throw new System.ArgumentOutOfRangeException(StringLookup.ogo(-1326043900)),
    };

    private partial struct Accumulator {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static Accumulator operator +(Accumulator left, Accumulator right) {
            left.ztq += right.ztq;
            left.ztr += right.ztr;
            left.zts += right.zts;
            left.ztt += right.ztt;
            left.ztu += right.ztu;
            left.ztv += right.ztv;
            return left;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static Accumulator operator -(Accumulator left, Accumulator right) {
            // Subtraction mirrors addition field by field, including the count ztu, so a
            // difference of cumulative cells keeps a matching count.
            left.ztq -= right.ztq;
            left.ztr -= right.ztr;
            left.zts -= right.zts;
            left.ztt -= right.ztt;
            left.ztu -= right.ztu;
            left.ztv -= right.ztv;
            return left;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static Accumulator operator -(Accumulator value) {
            value.ztq = -value.ztq;
            value.ztr = -value.ztr;
            value.zts = -value.zts;
            value.ztt = -value.ztt;
            value.ztu = -value.ztu;
            value.ztv = -value.ztv;
            return value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static Accumulator operator +(Accumulator left, Sample sample) {
            left.ztq += sample.bwtg;
            left.ztr += sample.bwth;
            left.zts += sample.bwti;
            left.ztt += sample.bwtj;
            left.ztu++;
            // The four values are packed into a vector only to take its dot product with itself.
            var vector = new System.Numerics.Vector4(sample.bwtg, sample.bwth, sample.bwti, sample.bwtj);
            left.ztv += System.Numerics.Vector4.Dot(vector, vector);
            return left;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public readonly System.Numerics.Vector4 AverageColor() {
            // Mean channel values scaled by 1/255: sums (510,255,0,255) with ztu 2 give
            // (1,0.5,0,0.5). The division is floating-point, so a ztu of zero gives non-finite
            // components rather than an exception.
            return new System.Numerics.Vector4(ztq, ztr, zts, ztt) / ztu / 255f;
        }
    }

    private partial struct IndexBox {
        
        public override readonly bool Equals(object obj) {
            if (obj is IndexBox other) {
                return Equals(other);
            }
            return false;
        }

        public readonly bool Equals(IndexBox other) {
            // Equality covers all nine fields, including zuf, which the index helpers above never
            // read. GetHashCode combines the same nine fields, so equal boxes hash alike.
            return ztx == other.ztx && zty == other.zty && ztz == other.ztz && zua == other.zua && zub == other.zub && zuc == other.zuc && zud == other.zud && zue == other.zue && zuf == other.zuf;
        }

        public override readonly int GetHashCode() {
            var hash = default(System.HashCode);
            hash.Add(ztx);
            hash.Add(zty);
            hash.Add(ztz);
            hash.Add(zua);
            hash.Add(zub);
            hash.Add(zuc);
            hash.Add(zud);
            hash.Add(zue);
            hash.Add(zuf);
            return hash.ToHashCode();
        }
    }
}
