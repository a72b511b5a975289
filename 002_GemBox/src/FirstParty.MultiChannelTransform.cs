/*
 * Wraps a source raster stage and, on each call, rescales and clamps each of one or three
 * components before running a component converter over them. The constructor sizes per-component
 * buffers from luz, then builds the transform record for that count and the converter that uses
 * it. TransformPixels reads each component through lva, shifts and offsets its samples into lun or
 * luo, converts them into intBuffers or floatBuffers and returns the requested band in the raster.
 * Processing errors are logged and give a null result.
 */
using System;
using System.Text;

internal sealed class MultiChannelTransform: ArrayBase {
            protected internal static readonly String NewLine;
            private static readonly int firstIndex;
            private static readonly int secondIndex;
            private static readonly int thirdIndex;
            private static readonly int fourthIndex;
            internal SignerSetBase transform;
            internal BinaryRecordBase record;
            private IntArray[] intBuffers;
            private FloatMatrix[] floatBuffers;
            private Object converter;
            private SignerSetBase activeTransform;

            /// <summary>
            /// Buffers are sized from luz before anything else. One component gets a csc converter
            /// with its single luu and lut entry; any other count gets a coh converter with the
            /// full arrays.
            /// </summary>
            protected internal MultiChannelTransform(ArrayStorage source, PngReaderJp2 reader): base(source, reader) {
                InitializeBuffers();
                activeTransform = ResolveTransform(reader);
                if (luz == 1) {
                    converter = new csc(activeTransform, luu[0], lut[0]);
                } else {
                    converter = new coh(activeTransform, luu, lut);
                }
            }

            /// <summary>
            /// Caches the line separator and four index constants from SignerSetBase once per type.
            /// </summary>
            static MultiChannelTransform() {
                NewLine = Environment.NewLine;
                firstIndex = SignerSetBase.FirstIndex;
                secondIndex = SignerSetBase.SecondIndex;
                thirdIndex = SignerSetBase.ThirdIndex;
                fourthIndex = SignerSetBase.FourthIndex;
            }

            public static ArrayStorage Create(ArrayStorage source, PngReaderJp2 reader) {
                return new MultiChannelTransform(source, reader);
            }

            private void InitializeBuffers() {
                intBuffers = new IntArray[luz];
                floatBuffers = new FloatMatrix[luz];
                for (int i = 0; i < luz; i++) {
                    intBuffers[i] = new IntArray();
                    floatBuffers[i] = new FloatMatrix();
                }
            }

            private SignerSetBase ResolveTransform(PngReaderJp2 reader) {
                // One component needs a record of kind 0 and three components need kind 1. Any
                // other count or kind throws ArgumentException, so instances exist only for those
                // two layouts.
                switch (luz) {
                case 1:
                    record = (BinaryRecordBase) DerivedContext.Create(reader);
                    transform = record.BuildResult();
                    if (transform.GetKind() != 0) {
                        throw new ArgumentException(ResourceStrings.ResolveString(1898396319));
                    }
                    break;
                case 3:
                    record = (BinaryRecordBase) OperandNode.Create(reader);
                    transform = record.BuildResult();
                    if (transform.GetKind() != 1) {
                        throw new ArgumentException(ResourceStrings.ResolveString(1898396319));
                    }
                    break;
                default:
                    throw new ArgumentException(ResourceStrings.ResolveString(1898396341) + luz + ResourceStrings.ResolveString(1898396370));
                }
                return transform;
            }

            public override PixelFormat4 TransformPixels(PixelFormat4 raster, int band) {
                try {
                    // Counts other than 1 or 3 are logged at level 2, and the raster goes through
                    // lva without this stage's rescaling.
                    if (luz != 1 && luz != 3) {
                        String message = ResourceStrings.ResolveString(1898396355) + luz + ResourceStrings.ResolveString(1898381465);
                        ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, message);
                        return lva.TransformPixels(raster, band);
                    }
                    int format = raster.GetFormatCode();
                    int end = -1;
                    for (int component = 0; component < luz; component++) {
                        int shift = lva.__nca8e107e57139aac59592264(component);
                        int offsetValue = lut[component];
                        int maxValue = luu[component];
                        int target = -1, source = -1;
                        // Format code 3 takes the int path and 4 the float path; both walk rows
                        // the same way.
                        switch (format) {
                        case 3:
                            ArrayBase.lvg(lun[component], raster);
                            ArrayBase.lvg(intBuffers[component], raster);
                            ArrayBase.lvg(lul[component], raster);
                            ArrayBase.lvf(raster);
                            lus[component] = (int[]) lun[component].GetValue();
                            lul[component] = (IntArray) lva.Apply(lul[component], component);
                            lup[component] = lul[component].__na9e80f73f678c647417e5540();
                            // raster.channels serves as the row count. Each row starts at
                            // precision + row * offset and spans pitch samples, in both the source
                            // and the target.
                            for (int row = 0; row < raster.channels; row++) {
                                int sourceStart = lul[component].precision + (row) * lul[component].offset;
                                end = sourceStart + lul[component].pitch;
                                int targetStart = raster.precision + row * raster.offset;
                                target = targetStart;
                                source = sourceStart;
                                while (source < end) {
                                    // Samples are shifted right, offset and clamped to
                                    // 0..maxValue. With shift 2, offset 128 and maxValue 255, 1000
                                    // gives 250 + 128 = 378 and is stored as 255, while -600 gives
                                    // -150 + 128 = -22 and is stored as 0.
                                    int value = ((lup[component][source]) >> shift) + offsetValue;
                                    lus[component][target] = value < 0?  0: value > maxValue? maxValue: value;
                                    source++;
                                    target++;
                                }
                            }
                            break;
                        case 4:
                            ArrayBase.lvg(luo[component], raster);
                            ArrayBase.lvg(floatBuffers[component], raster);
                            ArrayBase.lvg(lum[component], raster);
                            ArrayBase.lvf(raster);
                            lur[component] = (float[]) luo[component].GetValue();
                            lum[component] = (FloatMatrix) lva.Apply(lum[component], component);
                            luq[component] = lum[component].GetValues();
                            for (int row = 0; row < raster.channels; row++) {
                                int sourceStart = lum[component].precision + (row) * lum[component].offset;
                                end = sourceStart + lum[component].pitch;
                                int targetStart = raster.precision + row * raster.offset;
                                target = targetStart;
                                source = sourceStart;
                                while (source < end) {
                                    // Dividing by 1 << shift scales floats as the int path's shift
                                    // does but keeps the fraction: -601 gives -150.25 here against
                                    // -151 from the shift.
                                    float value = (luq[component][source] / (1 << shift)) + offsetValue;
                                    lur[component][target] = value < 0f? 0f: value > maxValue? maxValue: value;
                                    source++;
                                    target++;
                                }
                            }
                            break;
                        default:
                            throw new ArgumentException(ResourceStrings.ResolveString(1898396428));
                        }
                    }
                    switch (format) {
                    case 3:
                        // A single component is converted on its own at index band; otherwise the
                        // converter takes all component arrays and output buffers at once.
                        if (luz == 1) {
                            ((csc) converter).__nd4ea77e97ede5132df663d89(lun[band], intBuffers[band]);
                        } else {
                            ((coh) converter).__nd4ea77e97ede5132df663d89(lun, intBuffers);
                        }
                        raster.isPlanar = lul[band].isPlanar;
                        raster.SetValue(intBuffers[band].GetValue());
                        break;
                    case 4:
                        if (luz == 1) {
                            ((csc) converter).__nd4ea77e97ede5132df663d89(luo[band], floatBuffers[band]);
                        } else {
                            ((coh) converter).__nd4ea77e97ede5132df663d89(luo, floatBuffers);
                        }
                        raster.isPlanar = lum[band].isPlanar;
                        raster.SetValue(floatBuffers[band].GetValue());
                        break;
                    default:
                        throw new ArgumentException(ResourceStrings.ResolveString(1898381739));
                    }
                    // With precision 0 and offset equal to pitch, the raster describes rows laid
                    // end to end from index 0, matching how row starts are computed above.
                    raster.precision = 0;
                    raster.offset = raster.pitch;
                } catch (blb exception) {
                    ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(3, ResourceStrings.ResolveString(1898396456) + exception.Message);
                    if (lux.__n19e358df11790e503eff95ec(ResourceStrings.ResolveString(1898396489)).Equals(ResourceStrings.ResolveString(1898396541))) {
                        Parsing.zju(exception);
                    } else {
                        ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(3, ResourceStrings.ResolveString(1898396534));
                    }
                    return null;
                } catch (ProcessingException3 exception) {
                    ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(3, ResourceStrings.ResolveString(1898396553) + exception.Message);
                    if (lux.__n19e358df11790e503eff95ec(ResourceStrings.ResolveString(1898396489)).Equals(ResourceStrings.ResolveString(1898396541))) {
                        Parsing.zju(exception);
                    } else {
                        ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(3, ResourceStrings.ResolveString(1898396534));
                    }
                    return null;
                }
                return raster;
            }

            public override PixelFormat4 Apply(PixelFormat4 raster, int band) {
                return TransformPixels(raster, band);
            }

            /// <summary>
            /// Lists the record and the converter, each indented, below a header and closes with
            /// ']'; either one is left out while it is null.
            /// </summary>
            public override string ToString() {
                StringBuilder result = new StringBuilder(ResourceStrings.ResolveString(1898396582));
                StringBuilder details = new StringBuilder();
                if (record != null) {
                    details.Append(NewLine).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), record.ToString()));
                }
                if (converter != null) {
                    details.Append(NewLine).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), converter.ToString()));
                }
                result.Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), details));
                return result.Append(']').ToString();
            }
        }
