/// <summary>
/// Array value of doubles that reports TiffFieldType2.DoubleFloat as its format; the clone method
/// builds a new instance through the private copy constructor, with this as the source.
/// </summary>
internal sealed class DoubleFloatImage: ArrayValue<double> {
            public DoubleFloatImage(UShortValue<double[]> values) : base(values) {}
            public DoubleFloatImage(TagKind kind) : base(kind) {}

            private DoubleFloatImage(DoubleFloatImage source): base(source) {}

            [System.Runtime.CompilerServices.SpecialName]
            public override TiffFieldType2 GetPixelFormat() {
                return TiffFieldType2.DoubleFloat;
            }

            public override Cloneable __nb2332646ceda3a97f383f964() {
                return new DoubleFloatImage(this);
            }
        }
