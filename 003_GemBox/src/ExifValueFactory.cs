/// <summary>
/// Creates empty typed value holders for EXIF/TIFF tags, choosing the holder class either from a
/// fixed per-tag table or from a stored data kind plus whether more than one element is present.
/// The two tag-based CreateValue overloads both go through CreateTagValue. It maps each listed tag
/// to one holder class and an identifier from an ExifTagId method, and its object result is cast to
/// ComparableValue. The kind-based overloads serve entries where only the stored type and count are
/// known, and the count overload reduces to the isArray overload. Each path returns null for a tag
/// or kind it does not list.
/// </summary>
internal static class ExifValueFactory {
    /// <summary>
    /// Looks up the holder by tag alone. An unlisted tag makes CreateTagValue return null, and the
    /// cast passes that null straight back to the caller, so the result must be checked before use.
    /// </summary>
    public static ComparableValue CreateValue(ValueSource2 tag) {
        return (ComparableValue)CreateTagValue(tag);
    }
    /// <summary>
    /// Narrows the identifier to ushort and reinterprets that number as a ValueSource2 before the
    /// table lookup. Only identifiers whose numeric value equals a listed ValueSource2 case produce
    /// a holder; any other number yields null, exactly as an unlisted tag does in the overload
    /// above.
    /// </summary>
    public static ComparableValue CreateValue(ExifTagId tagId) {
        return (ComparableValue)CreateTagValue((ValueSource2)(ushort)tagId);
    }
    /// <summary>
    /// A count of exactly 1 means a single value and every other count means an array, including 0.
    /// For example, a count of 1 with DataKind.Short gives UnsignedShortValue, while a count of 0
    /// or 4 gives ShortArrayValue. The count is only compared, never stored, so large counts pass
    /// through unchanged.
    /// </summary>
    public static ComparableValue CreateValue(ValueSource2 tag, DataKind kind, ulong count) {
        return CreateValue(tag, kind, !(count == 1));
    }
    /// <summary>
    /// Picks the holder class from the stored data kind, with isArray choosing between the two
    /// classes that each numeric kind has. UnsignedIntegerValue, ShortOrLongArrayValue,
    /// XpStringValue and UserCommentValue are never returned here; those classes are reachable only
    /// through the per-tag table in CreateTagValue.
    /// </summary>
    public static ComparableValue CreateValue(ValueSource2 tag, DataKind kind, bool isArray) {
        switch (kind) {
        // Byte and Undefined share ByteValue and ByteArrayValue, and the kind is passed into the
        // constructor so the holder receives which of the two it came from. CreateTagValue makes
        // the same split: Byte for the first block of byte tags and Undefined for FileSource,
        // SceneType and the ByteArrayValue block near its end.
        case DataKind.Byte:
            if (isArray) {
                return new ByteArrayValue(tag, kind);
            }
            return new ByteValue(tag, kind);
        case DataKind.DoubleFloat:
            if (isArray) {
                return new DoubleSeries(tag);
            }
            return new DoubleValue2(tag);
        case DataKind.SingleFloat:
            if (isArray) {
                return new FloatArray(tag);
            }
            return new SingleFloatValue(tag);
        // For Long, an array count yields UIntValue and a single count yields LongValue. This is
        // the same pairing CreateTagValue uses: LongValue for tags such as SubfileType and
        // UIntValue for tags such as FreeOffsets.
        case DataKind.Long:
            if (isArray) {
                return new UIntValue(tag);
            }
            return new LongValue(tag);
        case DataKind.Long8:
            if (isArray) {
                return new Long8ArrayValue(tag);
            }
            return new UnsignedLongValue(tag);
        // Rational pairs array counts with RationalValue and single counts with RationalValue2.
        // CreateTagValue follows the same pairing, giving RationalValue2 to tags such as
        // XResolution and RationalValue to tags such as GPSLatitude.
        case DataKind.Rational:
            if (isArray) {
                return new RationalValue(tag);
            }
            return new RationalValue2(tag);
        case DataKind.Short:
            if (isArray) {
                return new ShortArrayValue(tag);
            }
            return new UnsignedShortValue(tag);
        // For these signed kinds, which class is the array holder is fixed by this switch and not
        // by the class names. SignedByteConverter and SignedLongValue are the array holders, while
        // SignedRationalConverter and SignedLongValue2 are the single-value ones.
        case DataKind.SignedByte:
            if (isArray) {
                return new SignedByteConverter(tag);
            }
            return new SignedByteValue(tag);
        case DataKind.SignedLong:
            if (isArray) {
                return new SignedLongValue(tag);
            }
            return new SignedLongValue2(tag);
        case DataKind.SignedLong8:
            if (isArray) {
                return new SignedLong8ArrayValue(tag);
            }
            return new SignedLong8Value(tag);
        case DataKind.SignedRational:
            if (isArray) {
                return new SignedRationalArrayValue(tag);
            }
            return new SignedRationalConverter(tag);
        case DataKind.SignedShort:
            if (isArray) {
                return new SignedShortArrayValue(tag);
            }
            return new SignedShortValue(tag);
        // Ascii ignores isArray, so a string of any length, including a count of 1, gets one
        // AsciiStringValue.
        case DataKind.Ascii:
            return new AsciiStringValue(tag);
        // Undefined repeats the Byte branch but passes DataKind.Undefined through kind, so the
        // holder class is the same and only the kind it is constructed with differs.
        case DataKind.Undefined:
            if (isArray) {
                return new ByteArrayValue(tag, kind);
            }
            return new ByteValue(tag, kind);
        // Kinds not listed above, including any numeric value outside the named members, yield
        // null. A caller that dereferences the result without a check fails on such kinds.
        default:
            return null;
        }
    }
    /// <summary>
    /// Maps each listed tag to a new holder on every call, pairing a class that is fixed per tag
    /// with the identifier returned by the matching ExifTagId method. The class does not depend on
    /// the kind a file actually stores. The return type is object, and the public overloads cast
    /// it.
    /// </summary>
    private static object CreateTagValue(ValueSource2 tag) {
        switch (tag) {
        // Single-byte tags get ByteValue constructed with DataKind.Byte. The byte-sequence tags
        // that follow get ByteArrayValue with the same kind.
        case ValueSource2.FaxProfile:
            return new ByteValue(ExifTagId.budh(), DataKind.Byte);
        case ValueSource2.ModeNumber:
            return new ByteValue(ExifTagId.budi(), DataKind.Byte);
        case ValueSource2.GPSAltitudeRef:
            return new ByteValue(ExifTagId.budj(), DataKind.Byte);
        case ValueSource2.ClipPath:
            return new ByteArrayValue(ExifTagId.budk(), DataKind.Byte);
        case ValueSource2.VersionYear:
            return new ByteArrayValue(ExifTagId.budl(), DataKind.Byte);
        case ValueSource2.XMP:
            return new ByteArrayValue(ExifTagId.budm(), DataKind.Byte);
        case ValueSource2.CFAPattern2:
            return new ByteArrayValue(ExifTagId.budp(), DataKind.Byte);
        case ValueSource2.TIFFEPStandardID:
            return new ByteArrayValue(ExifTagId.budq(), DataKind.Byte);
        case ValueSource2.GPSVersionID:
            return new ByteArrayValue(ExifTagId.budr(), DataKind.Byte);
        // These four tags get DoubleSeries, the holder the kind-based overload returns for
        // DataKind.DoubleFloat arrays. No tag in this table maps to DoubleValue2 or to either
        // float holder.
        case ValueSource2.PixelScale:
            return new DoubleSeries(ExifTagId.buds());
        case ValueSource2.IntergraphMatrix:
            return new DoubleSeries(ExifTagId.budt());
        case ValueSource2.ModelTiePoint:
            return new DoubleSeries(ExifTagId.budu());
        case ValueSource2.ModelTransform:
            return new DoubleSeries(ExifTagId.budv());
        // Tags holding one Long get LongValue. The block starting at FreeOffsets switches to
        // UIntValue, which is the class the kind-based overload returns for Long arrays.
        case ValueSource2.SubfileType:
            return new LongValue(ExifTagId.budz());
        case ValueSource2.SubIFDOffset:
            return new LongValue(ExifTagId.buea());
        case ValueSource2.GPSIFDOffset:
            return new LongValue(ExifTagId.bueb());
        case ValueSource2.T4Options:
            return new LongValue(ExifTagId.buec());
        case ValueSource2.T6Options:
            return new LongValue(ExifTagId.bued());
        case ValueSource2.XClipPathUnits:
            return new LongValue(ExifTagId.buee());
        case ValueSource2.YClipPathUnits:
            return new LongValue(ExifTagId.buef());
        case ValueSource2.ProfileType:
            return new LongValue(ExifTagId.bueg());
        case ValueSource2.CodingMethods:
            return new LongValue(ExifTagId.bueh());
        case ValueSource2.T82ptions:
            return new LongValue(ExifTagId.buei());
        case ValueSource2.JPEGInterchangeFormat:
            return new LongValue(ExifTagId.buej());
        case ValueSource2.JPEGInterchangeFormatLength:
            return new LongValue(ExifTagId.buek());
        case ValueSource2.MDFileTag:
            return new LongValue(ExifTagId.buel());
        case ValueSource2.StandardOutputSensitivity:
            return new LongValue(ExifTagId.buem());
        case ValueSource2.RecommendedExposureIndex:
            return new LongValue(ExifTagId.buen());
        case ValueSource2.ISOSpeed:
            return new LongValue(ExifTagId.bueo());
        case ValueSource2.ISOSpeedLatitudeyyy:
            return new LongValue(ExifTagId.buep());
        case ValueSource2.ISOSpeedLatitudezzz:
            return new LongValue(ExifTagId.bueq());
        case ValueSource2.FaxRecvParams:
            return new LongValue(ExifTagId.buer());
        case ValueSource2.FaxRecvTime:
            return new LongValue(ExifTagId.bues());
        case ValueSource2.ImageNumber:
            return new LongValue(ExifTagId.buet());
        case ValueSource2.FreeOffsets:
            return new UIntValue(ExifTagId.bueu());
        case ValueSource2.FreeByteCounts:
            return new UIntValue(ExifTagId.buev());
        case ValueSource2.ColorResponseUnit:
            return new UIntValue(ExifTagId.buew());
        case ValueSource2.TileOffsets:
            return new UIntValue(ExifTagId.buex());
        case ValueSource2.SMinSampleValue:
            return new UIntValue(ExifTagId.buey());
        case ValueSource2.SMaxSampleValue:
            return new UIntValue(ExifTagId.buez());
        case ValueSource2.JPEGQTables:
            return new UIntValue(ExifTagId.bufa());
        case ValueSource2.JPEGDCTables:
            return new UIntValue(ExifTagId.bufb());
        case ValueSource2.JPEGACTables:
            return new UIntValue(ExifTagId.bufc());
        case ValueSource2.StripRowCounts:
            return new UIntValue(ExifTagId.bufd());
        case ValueSource2.IntergraphRegisters:
            return new UIntValue(ExifTagId.bufe());
        case ValueSource2.TimeZoneOffset:
            return new UIntValue(ExifTagId.buff());
        case ValueSource2.SubIFDs:
            return new UIntValue(ExifTagId.bufg());
        // UnsignedIntegerValue appears only in this table, so these tags get it only when the
        // holder is created by tag. Created by kind instead, the same entries would get a Long or
        // Short holder.
        case ValueSource2.ImageWidth:
            return new UnsignedIntegerValue(ExifTagId.bufh());
        case ValueSource2.ImageLength:
            return new UnsignedIntegerValue(ExifTagId.bufi());
        case ValueSource2.RowsPerStrip:
            return new UnsignedIntegerValue(ExifTagId.bufj());
        case ValueSource2.TileWidth:
            return new UnsignedIntegerValue(ExifTagId.bufk());
        case ValueSource2.TileLength:
            return new UnsignedIntegerValue(ExifTagId.bufl());
        case ValueSource2.BadFaxLines:
            return new UnsignedIntegerValue(ExifTagId.bufm());
        case ValueSource2.ConsecutiveBadFaxLines:
            return new UnsignedIntegerValue(ExifTagId.bufn());
        case ValueSource2.PixelXDimension:
            return new UnsignedIntegerValue(ExifTagId.bufo());
        case ValueSource2.PixelYDimension:
            return new UnsignedIntegerValue(ExifTagId.bufp());
        // ShortOrLongArrayValue is also produced only by this table and is used for just these
        // four tags.
        case ValueSource2.StripByteCounts:
            return new ShortOrLongArrayValue(ExifTagId.bufr());
        case ValueSource2.StripOffsets:
            return new ShortOrLongArrayValue(ExifTagId.bufq());
        case ValueSource2.TileByteCounts:
            return new ShortOrLongArrayValue(ExifTagId.bufs());
        case ValueSource2.ImageLayer:
            return new ShortOrLongArrayValue(ExifTagId.buft());
        // Single unsigned-rational tags get RationalValue2, the class the kind-based overload
        // returns for one DataKind.Rational value.
        case ValueSource2.XPosition:
            return new RationalValue2(ExifTagId.bufu());
        case ValueSource2.YPosition:
            return new RationalValue2(ExifTagId.bufv());
        case ValueSource2.XResolution:
            return new RationalValue2(ExifTagId.bufw());
        case ValueSource2.YResolution:
            return new RationalValue2(ExifTagId.bufx());
        case ValueSource2.BatteryLevel:
            return new RationalValue2(ExifTagId.bufy());
        case ValueSource2.ExposureTime:
            return new RationalValue2(ExifTagId.bufz());
        case ValueSource2.FNumber:
            return new RationalValue2(ExifTagId.buga());
        case ValueSource2.MDScalePixel:
            return new RationalValue2(ExifTagId.bugb());
        case ValueSource2.CompressedBitsPerPixel:
            return new RationalValue2(ExifTagId.bugc());
        case ValueSource2.ApertureValue:
            return new RationalValue2(ExifTagId.bugd());
        case ValueSource2.MaxApertureValue:
            return new RationalValue2(ExifTagId.buge());
        case ValueSource2.SubjectDistance:
            return new RationalValue2(ExifTagId.bugf());
        case ValueSource2.FocalLength:
            return new RationalValue2(ExifTagId.bugg());
        case ValueSource2.FlashEnergy2:
            return new RationalValue2(ExifTagId.bugh());
        case ValueSource2.FocalPlaneXResolution2:
            return new RationalValue2(ExifTagId.bugi());
        case ValueSource2.FocalPlaneYResolution2:
            return new RationalValue2(ExifTagId.bugj());
        case ValueSource2.ExposureIndex2:
            return new RationalValue2(ExifTagId.bugk());
        case ValueSource2.Humidity:
            return new RationalValue2(ExifTagId.bugl());
        case ValueSource2.Pressure:
            return new RationalValue2(ExifTagId.bugm());
        case ValueSource2.Acceleration:
            return new RationalValue2(ExifTagId.bugn());
        case ValueSource2.FlashEnergy:
            return new RationalValue2(ExifTagId.bugo());
        case ValueSource2.FocalPlaneXResolution:
            return new RationalValue2(ExifTagId.bugp());
        case ValueSource2.FocalPlaneYResolution:
            return new RationalValue2(ExifTagId.bugq());
        case ValueSource2.ExposureIndex:
            return new RationalValue2(ExifTagId.bugr());
        case ValueSource2.DigitalZoomRatio:
            return new RationalValue2(ExifTagId.bugs());
        case ValueSource2.GPSAltitude:
            return new RationalValue2(ExifTagId.bugt());
        case ValueSource2.GPSDOP:
            return new RationalValue2(ExifTagId.bugu());
        case ValueSource2.GPSSpeed:
            return new RationalValue2(ExifTagId.bugv());
        case ValueSource2.GPSTrack:
            return new RationalValue2(ExifTagId.bugw());
        case ValueSource2.GPSImgDirection:
            return new RationalValue2(ExifTagId.bugx());
        case ValueSource2.GPSDestBearing:
            return new RationalValue2(ExifTagId.bugy());
        case ValueSource2.GPSDestDistance:
            return new RationalValue2(ExifTagId.bugz());
        // These tags get RationalValue, the class the kind-based overload returns for
        // DataKind.Rational arrays.
        case ValueSource2.WhitePoint:
            return new RationalValue(ExifTagId.buha());
        case ValueSource2.PrimaryChromaticities:
            return new RationalValue(ExifTagId.buhb());
        case ValueSource2.YCbCrCoefficients:
            return new RationalValue(ExifTagId.buhc());
        case ValueSource2.ReferenceBlackWhite:
            return new RationalValue(ExifTagId.buhd());
        case ValueSource2.GPSLatitude:
            return new RationalValue(ExifTagId.buhe());
        case ValueSource2.GPSLongitude:
            return new RationalValue(ExifTagId.buhf());
        case ValueSource2.GPSTimestamp:
            return new RationalValue(ExifTagId.buhg());
        case ValueSource2.GPSDestLatitude:
            return new RationalValue(ExifTagId.buhh());
        case ValueSource2.GPSDestLongitude:
            return new RationalValue(ExifTagId.buhi());
        case ValueSource2.LensSpecification:
            return new RationalValue(ExifTagId.buhj());
        // Single unsigned-short tags get UnsignedShortValue, which matches a single DataKind.Short
        // in the kind-based overload.
        case ValueSource2.OldSubfileType:
            return new UnsignedShortValue(ExifTagId.buhk());
        case ValueSource2.Compression:
            return new UnsignedShortValue(ExifTagId.buhl());
        case ValueSource2.PhotometricInterpretation:
            return new UnsignedShortValue(ExifTagId.buhm());
        case ValueSource2.Thresholding:
            return new UnsignedShortValue(ExifTagId.buhn());
        case ValueSource2.CellWidth:
            return new UnsignedShortValue(ExifTagId.buho());
        case ValueSource2.CellLength:
            return new UnsignedShortValue(ExifTagId.buhp());
        case ValueSource2.FillOrder:
            return new UnsignedShortValue(ExifTagId.buhq());
        case ValueSource2.Orientation:
            return new UnsignedShortValue(ExifTagId.buhr());
        case ValueSource2.SamplesPerPixel:
            return new UnsignedShortValue(ExifTagId.buhs());
        case ValueSource2.PlanarConfiguration:
            return new UnsignedShortValue(ExifTagId.buht());
        case ValueSource2.Predictor:
            return new UnsignedShortValue(ExifTagId.buhu());
        case ValueSource2.GrayResponseUnit:
            return new UnsignedShortValue(ExifTagId.buhv());
        case ValueSource2.ResolutionUnit:
            return new UnsignedShortValue(ExifTagId.buhw());
        case ValueSource2.CleanFaxData:
            return new UnsignedShortValue(ExifTagId.buhx());
        case ValueSource2.InkSet:
            return new UnsignedShortValue(ExifTagId.buhy());
        case ValueSource2.NumberOfInks:
            return new UnsignedShortValue(ExifTagId.buhz());
        case ValueSource2.DotRange:
            return new UnsignedShortValue(ExifTagId.buia());
        case ValueSource2.Indexed:
            return new UnsignedShortValue(ExifTagId.buib());
        case ValueSource2.OPIProxy:
            return new UnsignedShortValue(ExifTagId.buic());
        case ValueSource2.JPEGProc:
            return new UnsignedShortValue(ExifTagId.buid());
        case ValueSource2.JPEGRestartInterval:
            return new UnsignedShortValue(ExifTagId.buie());
        case ValueSource2.YCbCrPositioning:
            return new UnsignedShortValue(ExifTagId.buif());
        case ValueSource2.Rating:
            return new UnsignedShortValue(ExifTagId.buig());
        case ValueSource2.RatingPercent:
            return new UnsignedShortValue(ExifTagId.buih());
        case ValueSource2.ExposureProgram:
            return new UnsignedShortValue(ExifTagId.buii());
        case ValueSource2.Interlace:
            return new UnsignedShortValue(ExifTagId.buij());
        case ValueSource2.SelfTimerMode:
            return new UnsignedShortValue(ExifTagId.buik());
        case ValueSource2.SensitivityType:
            return new UnsignedShortValue(ExifTagId.buil());
        case ValueSource2.MeteringMode:
            return new UnsignedShortValue(ExifTagId.buim());
        case ValueSource2.LightSource:
            return new UnsignedShortValue(ExifTagId.buin());
        case ValueSource2.FocalPlaneResolutionUnit2:
            return new UnsignedShortValue(ExifTagId.buio());
        case ValueSource2.SensingMethod2:
            return new UnsignedShortValue(ExifTagId.buip());
        case ValueSource2.Flash:
            return new UnsignedShortValue(ExifTagId.buiq());
        case ValueSource2.ColorSpace:
            return new UnsignedShortValue(ExifTagId.buir());
        case ValueSource2.FocalPlaneResolutionUnit:
            return new UnsignedShortValue(ExifTagId.buis());
        case ValueSource2.SensingMethod:
            return new UnsignedShortValue(ExifTagId.buit());
        case ValueSource2.CustomRendered:
            return new UnsignedShortValue(ExifTagId.buiu());
        case ValueSource2.ExposureMode:
            return new UnsignedShortValue(ExifTagId.buiv());
        case ValueSource2.WhiteBalance:
            return new UnsignedShortValue(ExifTagId.buiw());
        case ValueSource2.FocalLengthIn35mmFilm:
            return new UnsignedShortValue(ExifTagId.buix());
        case ValueSource2.SceneCaptureType:
            return new UnsignedShortValue(ExifTagId.buiy());
        case ValueSource2.GainControl:
            return new UnsignedShortValue(ExifTagId.buiz());
        case ValueSource2.Contrast:
            return new UnsignedShortValue(ExifTagId.buja());
        case ValueSource2.Saturation:
            return new UnsignedShortValue(ExifTagId.bujb());
        case ValueSource2.Sharpness:
            return new UnsignedShortValue(ExifTagId.bujc());
        case ValueSource2.SubjectDistanceRange:
            return new UnsignedShortValue(ExifTagId.bujd());
        case ValueSource2.GPSDifferential:
            return new UnsignedShortValue(ExifTagId.buje());
        // Short sequences get ShortArrayValue, which matches a DataKind.Short array in the
        // kind-based overload.
        case ValueSource2.BitsPerSample:
            return new ShortArrayValue(ExifTagId.bujf());
        case ValueSource2.MinSampleValue:
            return new ShortArrayValue(ExifTagId.bujg());
        case ValueSource2.MaxSampleValue:
            return new ShortArrayValue(ExifTagId.bujh());
        case ValueSource2.GrayResponseCurve:
            return new ShortArrayValue(ExifTagId.buji());
        case ValueSource2.ColorMap:
            return new ShortArrayValue(ExifTagId.bujj());
        case ValueSource2.ExtraSamples:
            return new ShortArrayValue(ExifTagId.bujk());
        case ValueSource2.PageNumber:
            return new ShortArrayValue(ExifTagId.bujl());
        case ValueSource2.TransferFunction:
            return new ShortArrayValue(ExifTagId.bujm());
        case ValueSource2.HalftoneHints:
            return new ShortArrayValue(ExifTagId.bujn());
        case ValueSource2.SampleFormat:
            return new ShortArrayValue(ExifTagId.bujo());
        case ValueSource2.TransferRange:
            return new ShortArrayValue(ExifTagId.bujp());
        case ValueSource2.DefaultImageColor:
            return new ShortArrayValue(ExifTagId.bujq());
        case ValueSource2.JPEGLosslessPredictors:
            return new ShortArrayValue(ExifTagId.bujr());
        case ValueSource2.JPEGPointTransforms:
            return new ShortArrayValue(ExifTagId.bujs());
        case ValueSource2.YCbCrSubsampling:
            return new ShortArrayValue(ExifTagId.bujt());
        case ValueSource2.CFARepeatPatternDim:
            return new ShortArrayValue(ExifTagId.buju());
        case ValueSource2.IntergraphPacketData:
            return new ShortArrayValue(ExifTagId.bujv());
        case ValueSource2.ISOSpeedRatings:
            return new ShortArrayValue(ExifTagId.bujw());
        case ValueSource2.SubjectArea:
            return new ShortArrayValue(ExifTagId.bujx());
        case ValueSource2.SubjectLocation:
            return new ShortArrayValue(ExifTagId.bujy());
        // Single signed-rational tags get SignedRationalConverter, the same class the kind-based
        // overload returns for one DataKind.SignedRational value.
        case ValueSource2.ShutterSpeedValue:
            return new SignedRationalConverter(ExifTagId.bujz());
        case ValueSource2.BrightnessValue:
            return new SignedRationalConverter(ExifTagId.buka());
        case ValueSource2.ExposureBiasValue:
            return new SignedRationalConverter(ExifTagId.bukb());
        case ValueSource2.AmbientTemperature:
            return new SignedRationalConverter(ExifTagId.bukc());
        case ValueSource2.WaterDepth:
            return new SignedRationalConverter(ExifTagId.bukd());
        case ValueSource2.CameraElevationAngle:
            return new SignedRationalConverter(ExifTagId.buke());
        // Decode is the only tag in this table given SignedRationalArrayValue, the signed-rational
        // array holder.
        case ValueSource2.Decode:
            return new SignedRationalArrayValue(ExifTagId.bukf());
        // Text tags, including the single-letter GPS reference tags, get AsciiStringValue, which
        // matches DataKind.Ascii in the kind-based overload.
        case ValueSource2.ImageDescription:
            return new AsciiStringValue(ExifTagId.bukg());
        case ValueSource2.Make:
            return new AsciiStringValue(ExifTagId.bukh());
        case ValueSource2.Model:
            return new AsciiStringValue(ExifTagId.buki());
        case ValueSource2.Software:
            return new AsciiStringValue(ExifTagId.bukj());
        case ValueSource2.DateTime:
            return new AsciiStringValue(ExifTagId.bukk());
        case ValueSource2.Artist:
            return new AsciiStringValue(ExifTagId.bukl());
        case ValueSource2.HostComputer:
            return new AsciiStringValue(ExifTagId.bukm());
        case ValueSource2.Copyright:
            return new AsciiStringValue(ExifTagId.bukn());
        case ValueSource2.DocumentName:
            return new AsciiStringValue(ExifTagId.buko());
        case ValueSource2.PageName:
            return new AsciiStringValue(ExifTagId.bukp());
        case ValueSource2.InkNames:
            return new AsciiStringValue(ExifTagId.bukq());
        case ValueSource2.TargetPrinter:
            return new AsciiStringValue(ExifTagId.bukr());
        case ValueSource2.ImageID:
            return new AsciiStringValue(ExifTagId.buks());
        case ValueSource2.MDLabName:
            return new AsciiStringValue(ExifTagId.bukt());
        case ValueSource2.MDSampleInfo:
            return new AsciiStringValue(ExifTagId.buku());
        case ValueSource2.MDPrepDate:
            return new AsciiStringValue(ExifTagId.bukv());
        case ValueSource2.MDPrepTime:
            return new AsciiStringValue(ExifTagId.bukw());
        case ValueSource2.MDFileUnits:
            return new AsciiStringValue(ExifTagId.bukx());
        case ValueSource2.SEMInfo:
            return new AsciiStringValue(ExifTagId.buky());
        case ValueSource2.SpectralSensitivity:
            return new AsciiStringValue(ExifTagId.bukz());
        case ValueSource2.DateTimeOriginal:
            return new AsciiStringValue(ExifTagId.bula());
        case ValueSource2.DateTimeDigitized:
            return new AsciiStringValue(ExifTagId.bulb());
        case ValueSource2.SubsecTime:
            return new AsciiStringValue(ExifTagId.bulc());
        case ValueSource2.SubsecTimeOriginal:
            return new AsciiStringValue(ExifTagId.buld());
        case ValueSource2.SubsecTimeDigitized:
            return new AsciiStringValue(ExifTagId.bule());
        case ValueSource2.RelatedSoundFile:
            return new AsciiStringValue(ExifTagId.bulf());
        case ValueSource2.FaxSubaddress:
            return new AsciiStringValue(ExifTagId.bulg());
        case ValueSource2.OffsetTime:
            return new AsciiStringValue(ExifTagId.bulh());
        case ValueSource2.OffsetTimeOriginal:
            return new AsciiStringValue(ExifTagId.buli());
        case ValueSource2.OffsetTimeDigitized:
            return new AsciiStringValue(ExifTagId.bulj());
        case ValueSource2.SecurityClassification:
            return new AsciiStringValue(ExifTagId.bulk());
        case ValueSource2.ImageHistory:
            return new AsciiStringValue(ExifTagId.bull());
        case ValueSource2.ImageUniqueID:
            return new AsciiStringValue(ExifTagId.bulm());
        case ValueSource2.OwnerName:
            return new AsciiStringValue(ExifTagId.buln());
        case ValueSource2.SerialNumber:
            return new AsciiStringValue(ExifTagId.bulo());
        case ValueSource2.LensMake:
            return new AsciiStringValue(ExifTagId.bulp());
        case ValueSource2.LensModel:
            return new AsciiStringValue(ExifTagId.bulq());
        case ValueSource2.LensSerialNumber:
            return new AsciiStringValue(ExifTagId.bulr());
        case ValueSource2.GDALMetadata:
            return new AsciiStringValue(ExifTagId.buls());
        case ValueSource2.GDALNoData:
            return new AsciiStringValue(ExifTagId.bult());
        case ValueSource2.InteroperabilityIndex:
            return new AsciiStringValue(ExifTagId.bulu());
        case ValueSource2.GPSLongitudeRef:
            return new AsciiStringValue(ExifTagId.bulv());
        case ValueSource2.GPSSatellites:
            return new AsciiStringValue(ExifTagId.bulw());
        case ValueSource2.GPSStatus:
            return new AsciiStringValue(ExifTagId.bulx());
        case ValueSource2.GPSMeasureMode:
            return new AsciiStringValue(ExifTagId.buly());
        case ValueSource2.GPSSpeedRef:
            return new AsciiStringValue(ExifTagId.bulz());
        case ValueSource2.GPSTrackRef:
            return new AsciiStringValue(ExifTagId.buma());
        case ValueSource2.GPSImgDirectionRef:
            return new AsciiStringValue(ExifTagId.bumb());
        case ValueSource2.GPSMapDatum:
            return new AsciiStringValue(ExifTagId.bumc());
        case ValueSource2.GPSDestLatitudeRef:
            return new AsciiStringValue(ExifTagId.bumd());
        case ValueSource2.GPSDestLongitudeRef:
            return new AsciiStringValue(ExifTagId.bume());
        case ValueSource2.GPSDestBearingRef:
            return new AsciiStringValue(ExifTagId.bumf());
        case ValueSource2.GPSDestDistanceRef:
            return new AsciiStringValue(ExifTagId.bumg());
        case ValueSource2.GPSDateStamp:
            return new AsciiStringValue(ExifTagId.bumh());
        // From here the byte holders are constructed with DataKind.Undefined instead of Byte.
        // FileSource and SceneType get the single-value ByteValue, and the rest get
        // ByteArrayValue.
        case ValueSource2.FileSource:
            return new ByteValue(ExifTagId.bumz(), DataKind.Undefined);
        case ValueSource2.SceneType:
            return new ByteValue(ExifTagId.buna(), DataKind.Undefined);
        case ValueSource2.JPEGTables:
            return new ByteArrayValue(ExifTagId.bumn(), DataKind.Undefined);
        case ValueSource2.OECF:
            return new ByteArrayValue(ExifTagId.bumo(), DataKind.Undefined);
        case ValueSource2.ExifVersion:
            return new ByteArrayValue(ExifTagId.bump(), DataKind.Undefined);
        case ValueSource2.ComponentsConfiguration:
            return new ByteArrayValue(ExifTagId.bumq(), DataKind.Undefined);
        case ValueSource2.MakerNote:
            return new ByteArrayValue(ExifTagId.bumr(), DataKind.Undefined);
        case ValueSource2.FlashpixVersion:
            return new ByteArrayValue(ExifTagId.bums(), DataKind.Undefined);
        case ValueSource2.SpatialFrequencyResponse:
            return new ByteArrayValue(ExifTagId.bumt(), DataKind.Undefined);
        case ValueSource2.SpatialFrequencyResponse2:
            return new ByteArrayValue(ExifTagId.bumu(), DataKind.Undefined);
        case ValueSource2.Noise:
            return new ByteArrayValue(ExifTagId.bumv(), DataKind.Undefined);
        case ValueSource2.CFAPattern:
            return new ByteArrayValue(ExifTagId.bumw(), DataKind.Undefined);
        case ValueSource2.DeviceSettingDescription:
            return new ByteArrayValue(ExifTagId.bumx(), DataKind.Undefined);
        case ValueSource2.ImageSourceData:
            return new ByteArrayValue(ExifTagId.bumy(), DataKind.Undefined);
        // XpStringValue is produced only by this table and is used solely for these five XP tags.
        case ValueSource2.XPTitle:
            return new XpStringValue(ExifTagId.bumi());
        case ValueSource2.XPComment:
            return new XpStringValue(ExifTagId.bumj());
        case ValueSource2.XPAuthor:
            return new XpStringValue(ExifTagId.bumk());
        case ValueSource2.XPKeywords:
            return new XpStringValue(ExifTagId.buml());
        case ValueSource2.XPSubject:
            return new XpStringValue(ExifTagId.bumm());
        // UserCommentValue is produced only by this table and is shared by UserComment and the two
        // GPS text-block tags.
        case ValueSource2.UserComment:
            return new UserCommentValue(ExifTagId.budw());
        case ValueSource2.GPSProcessingMethod:
            return new UserCommentValue(ExifTagId.budx());
        case ValueSource2.GPSAreaInformation:
            return new UserCommentValue(ExifTagId.budy());
        // Unlisted tags yield null. No tag here produces the Long8, SignedLong8, SignedByte,
        // SignedShort, SignedLong or float holders; those are reachable only through the
        // kind-based overload.
        default:
            return null;
        }
    }
}
