/*
 * Stores four signed normalized components as 16-bit integers packed into one 64-bit value, with X
 * in the lowest bits and W in the highest. Pack scales, clamps, rounds and masks each component,
 * and UnpackToVector divides by 32767 again, so stored values read back between -1 and 1. The
 * SetFrom methods convert other pixel types through a 0-to-1 range, which SetNormalized and
 * GetNormalizedUnit map onto -1 to 1. PackedShortNorm4TypeInfo supplies type information that is
 * built lazily and shared.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;


internal partial struct PackedShortNorm4 : IPackedPixel {
    public PackedShortNorm4(float x, float y, float z, float w) : 
            this(new System.Numerics.Vector4(x, y, z, w)) {
    }
    
    public PackedShortNorm4(System.Numerics.Vector4 vector) {
        this.PackedValue = PackedShortNorm4.Pack(ref vector);
    }
    
    /// <summary>
    /// With 32767 as the scale and its negation as the lower limit, 1 and -1 map to the symmetric
    /// values 32767 and -32767.
    /// </summary>
    static PackedShortNorm4() {
        PackedShortNorm4.scaleVector = new System.Numerics.Vector4(32767f);
        PackedShortNorm4.minValueVector = System.Numerics.Vector4.Negate(PackedShortNorm4.scaleVector);
    }
    
    /// <summary>
    /// Raw bits; equality and hashing use only this value.
    /// </summary>
    public ulong PackedValue {
        readonly get {
            return this.packedValue;
        }
        set {
            this.packedValue = value;
        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(PackedShortNorm4 left, PackedShortNorm4 right) {
        return left.Equals(right);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(PackedShortNorm4 left, PackedShortNorm4 right) {
        return (left.Equals(right) == false);
    }
    
    public readonly PixelTypeInfoProvider<PackedShortNorm4> GetTypeInfoProvider() {
        // Returns a new provider on each call, but the type information it serves is built once
        // and shared.
        return new PackedShortNorm4.PackedShortNorm4TypeInfo();
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetNormalized(System.Numerics.Vector4 vector) {
        vector *= (float)2;
        vector -= System.Numerics.Vector4.One;
        this.SetFromVector(vector);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector4 GetNormalizedUnit() {
        return ((this.UnpackToVector() + System.Numerics.Vector4.One) 
                    / 2);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromVector(System.Numerics.Vector4 vector) {
        this.PackedValue = PackedShortNorm4.Pack(ref vector);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector4 UnpackToVector() {
        // Casting to short keeps the low 16 bits of each shifted field and sign-extends them, so
        // 0x8001 reads back as -32767 / 32767 = -1.
        return new System.Numerics.Vector4(((short)(this.PackedValue)
                        / 32767f), ((short)((this.PackedValue
                            >> 16))
                        / 32767f), ((short)((this.PackedValue
                            >> 32))
                        / 32767f), ((short)((this.PackedValue
                            >> 48))
                        / 32767f));
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromA(PixelFormatA source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromB(PixelFormatB source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromC(Pixel source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromD(PixelFormatD source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromE(PixelFormatE source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromF(PixelColor source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromG(PixelFormatG source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromH(PixelFormatH source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromI(PixelFormatI source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromJ(PixelFormatJ source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromK(ColorData source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromRefL(ref ColorData target) {
        target.SetNormalized(this.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromM(PixelFormatM source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromN(PixelFormatN source) {
        this.SetNormalized(source.GetNormalizedUnit());
    }
    
    /// <summary>
    /// Boxed values of any other type are never equal.
    /// </summary>
    public override readonly bool Equals(object obj) {
        if ((obj is PackedShortNorm4)) {
            PackedShortNorm4 other = ((PackedShortNorm4)(obj));
            return this.Equals(other);
        }
        return false;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(PackedShortNorm4 other) {
        return this.PackedValue.Equals(other.PackedValue);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override readonly int GetHashCode() {
        return this.PackedValue.GetHashCode();
    }
    
    public override readonly string ToString() {
        System.Numerics.Vector4 vector = this.UnpackToVector();
        // Invariant culture keeps the decimal separator fixed; components are separated by single
        // spaces.
        return System.FormattableString.Invariant($"{vector.X} {vector.Y} {vector.Z} {vector.W}");
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static ulong Pack(ref System.Numerics.Vector4 vector) {
        // Each component is scaled, passed through Clamp with limits of plus and minus 32767,
        // rounded, and masked. For example, 0.5 scales to 16383.5, which MathF.Round rounds half
        // to even as 16384, stored as 0x4000; -1 gives -32767, stored in 16 bits as 0x8001.
        vector = (vector * PackedShortNorm4.scaleVector);
        vector = AbsDifferenceSums.Clamp(vector, PackedShortNorm4.minValueVector, PackedShortNorm4.scaleVector);
        // X is masked as a long and the others as ulong. The 16-bit mask strips the sign
        // extension, so a negative component occupies only its own field.
        long x = (System.Convert.ToInt32(System.MathF.Round(vector.X)) & 65535L);
        ulong y = (((ulong)(System.Convert.ToInt32(System.MathF.Round(vector.Y))) & 65535ul)
                    << 16);
        ulong z = (((ulong)(System.Convert.ToInt32(System.MathF.Round(vector.Z))) & 65535ul)
                    << 32);
        ulong w = (((ulong)(System.Convert.ToInt32(System.MathF.Round(vector.W))) & 65535ul)
                    << 48);
        return ((ulong)x 
                    | y 
                    | z 
                    | w);
    }
    
    internal sealed partial class PackedShortNorm4TypeInfo : PixelTypeInfoProvider<PackedShortNorm4> {
        
        public PackedShortNorm4TypeInfo() {
            
        }
        
        static PackedShortNorm4TypeInfo() {
            // The Lazy is created in thread-safe mode, so BuildTypeInfo runs at most once even
            // when first calls happen concurrently.
            PackedShortNorm4.PackedShortNorm4TypeInfo.lazyTypeInfo = new System.Lazy<PixelTypeInfo>(PackedShortNorm4.PackedShortNorm4TypeInfo.SingletonHolder.instance.BuildTypeInfo, true);
        }
        
        public override PixelTypeInfo GetTypeInfo() {
            return PackedShortNorm4.PackedShortNorm4TypeInfo.lazyTypeInfo.Value;
        }
        
        [System.Serializable()]
        internal sealed partial class SingletonHolder {
            
            static SingletonHolder() {
                // The single holder instance supplies the factory method for the lazily built type
                // information.
                PackedShortNorm4.PackedShortNorm4TypeInfo.SingletonHolder.instance = new PackedShortNorm4.PackedShortNorm4TypeInfo.SingletonHolder();
            }
            
            public SingletonHolder() {
                
            }
            
            internal PixelTypeInfo BuildTypeInfo() {
                // The type information declares unassociated alpha for this pixel type.
                return PixelTypeInfo.Create<PackedShortNorm4>(AlphaMode2.Unassociated);
            }
        }
    }
}
