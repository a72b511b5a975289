/*
 * Builds value holders for TIFF tags, either from a field type and value count or from a fixed
 * default for each known tag. The type-driven Create picks one of two classes for each field type,
 * depending on whether one or many values are expected. CreateDefault hard-codes the holder class
 * for each listed tag and builds it with the identifier from that tag's EnumType method. Every
 * call returns a new instance. An unknown field type or tag yields null instead of an exception.
 */
using System;

static class TiffTagFactory
{
    /// <summary>
    /// Uses the default lookup for the tag and casts its result to BaseValue; an unlisted tag comes
    /// back as null.
    /// </summary>
    public static BaseValue Create(TagKind propertyId)
    {
        return (BaseValue)CreateDefault(propertyId);
    }

    /// <summary>
    /// Converts the tag to its 16-bit number and reads that number as a TagKind, so both overloads
    /// give the same holder class for the same number.
    /// </summary>
    public static BaseValue Create(EnumType tag)
    {
        return (BaseValue)CreateDefault((TagKind)(ushort)tag);
    }

    public static BaseValue Create(TagKind propertyId, TiffFieldType2 type, ulong count)
    {
        // Only a count of exactly 1 selects the single-value holder. A count of 3 selects the
        // multi-value holder, and so does a count of 0.
        return Create(propertyId, type, count != 1);
    }

    /// <summary>
    /// The field type chooses a pair of classes, and hasMultipleValues picks one of the pair. The
    /// tag identifier is passed through unchanged.
    /// </summary>
    public static BaseValue Create(TagKind propertyId, TiffFieldType2 type, bool hasMultipleValues)
    {
        switch (type)
        {
            case TiffFieldType2.Byte:
                // For Byte, ByteTag is the multi-value class and ByteValueCollection the
                // single-value one. Both constructors also receive the field type, which lets
                // Undefined reuse the same pair.
                return hasMultipleValues ? new ByteTag(propertyId, type) : (BaseValue)(new ByteValueCollection(propertyId, type));
            case TiffFieldType2.DoubleFloat:
                // The Double case uses DoubleFloatImage for several values, and SingleFloat uses
                // SingleFloatType for several values, each paired with its own single-value class.
                return hasMultipleValues ? (BaseValue)(new DoubleFloatImage(propertyId)) : (new aaw(propertyId));
            case TiffFieldType2.SingleFloat:
                return hasMultipleValues ? (BaseValue)(new SingleFloatType(propertyId)) : (new SingleFloatValue(propertyId));
            case TiffFieldType2.Long:
                // Long uses UnsignedIntArray for several values and UInt32Value for one, and Long8
                // splits the same way with its own two classes.
                return hasMultipleValues ? (BaseValue)(new UnsignedIntArray(propertyId)) : (new UInt32Value(propertyId));
            case TiffFieldType2.Long8:
                return hasMultipleValues ? (BaseValue)(new UnsignedLongArray(propertyId)) : (new UnsignedLongObject(propertyId));
            case TiffFieldType2.Rational:
                // Rational uses bil for several values and RationalTag for one.
                return hasMultipleValues ? (BaseValue)(new bil(propertyId)) : (new RationalTag(propertyId));
            case TiffFieldType2.Short:
                // Short uses ShortArrayTag for several values and UShortConverter for one.
                // CreateDefault reuses these two classes for its short tags.
                return hasMultipleValues ? (BaseValue)(new ShortArrayTag(propertyId)) : (new UShortConverter(propertyId));
            case TiffFieldType2.SignedByte:
                // SignedByte uses SignedByteBuffer for several values and SignedByteObject for
                // one.
                return hasMultipleValues ? (BaseValue)(new SignedByteBuffer(propertyId)) : (new SignedByteObject(propertyId));
            case TiffFieldType2.SignedLong:
                // SignedLong uses SignedIntType for several values and a separate single-value
                // class otherwise.
                return hasMultipleValues ? (BaseValue)(new SignedIntType(propertyId)) : (new ic(propertyId));
            case TiffFieldType2.SignedLong8:
                // SignedLong8 uses hkw for several values and foe for one.
                return hasMultipleValues ? (BaseValue)(new hkw(propertyId)) : (new foe(propertyId));
            case TiffFieldType2.SignedRational:
                // SignedRational uses SignedRationalArray for several values and aaz for one, and
                // CreateDefault uses the same two classes for its signed rational tags.
                return hasMultipleValues ? (BaseValue)(new SignedRationalArray(propertyId)) : (new aaz(propertyId));
            case TiffFieldType2.SignedShort:
                // SignedShort maps the multi-value case to SignedShortValue and the single-value
                // case to SignedShortValue2.
                return hasMultipleValues ? (BaseValue)(new SignedShortValue(propertyId)) : (new SignedShortValue2(propertyId));
            case TiffFieldType2.Ascii:
                // Ascii ignores hasMultipleValues, so one AsciiTag class serves any count.
                return new AsciiTag(propertyId);
            case TiffFieldType2.Undefined:
                // Undefined reuses the Byte pair and passes Undefined as the type instead of Byte.
                return hasMultipleValues ? (BaseValue)(new ByteTag(propertyId, type)) : (new ByteValueCollection(propertyId, type));
            default:
                // Any other field type returns null, and the caller receives it as is.
                return null;
        }
    }

    /// <summary>
    /// Maps each listed tag to one fixed holder class. This fixes the value type and whether one or
    /// many values are held for that tag, because the method takes no field type or count. It
    /// returns object, and the public overloads cast the result.
    /// </summary>
    static object CreateDefault(TagKind tag)
    {
        // Cases are grouped by holder class, not by tag number. Each arm builds a new holder with
        // the identifier from its own EnumType method, not with the tag argument.
        switch (tag)
        {
            case TagKind.FaxProfile:
                // These three tags get ByteValueCollection with type Byte, the class Create uses
                // for a single Byte value.
                return new ByteValueCollection(EnumType.kll(), TiffFieldType2.Byte);
            case TagKind.ModeNumber:
                return new ByteValueCollection(EnumType.klm(), TiffFieldType2.Byte);
            case TagKind.GPSAltitudeRef:
                return new ByteValueCollection(EnumType.kln(), TiffFieldType2.Byte);
            case TagKind.ClipPath:
                // These tags get ByteTag with type Byte, the multi-value Byte holder in Create.
                return new ByteTag(EnumType.klo(), TiffFieldType2.Byte);
            case TagKind.VersionYear:
                return new ByteTag(EnumType.klp(), TiffFieldType2.Byte);
            case TagKind.XMP:
                return new ByteTag(EnumType.klq(), TiffFieldType2.Byte);
            case TagKind.CFAPattern2:
                return new ByteTag(EnumType.klt(), TiffFieldType2.Byte);
            case TagKind.TIFFEPStandardID:
                return new ByteTag(EnumType.klu(), TiffFieldType2.Byte);
            case TagKind.GPSVersionID:
                return new ByteTag(EnumType.klv(), TiffFieldType2.Byte);
            case TagKind.PixelScale:
                // These tags all get DoubleFloatImage, the class Create uses for several Double
                // values.
                return new DoubleFloatImage(EnumType.klw());
            case TagKind.IntergraphMatrix:
                return new DoubleFloatImage(EnumType.klx());
            case TagKind.ModelTiePoint:
                return new DoubleFloatImage(EnumType.kly());
            case TagKind.ModelTransform:
                return new DoubleFloatImage(EnumType.klz());
            case TagKind.SubfileType:
                // Tags from SubfileType through ImageNumber hold one 32-bit unsigned value in
                // UInt32Value, the single-value Long class in Create.
                return new UInt32Value(EnumType.kmd());
            case TagKind.SubIFDOffset:
                return new UInt32Value(EnumType.kme());
            case TagKind.GPSIFDOffset:
                return new UInt32Value(EnumType.kmf());
            case TagKind.T4Options:
                return new UInt32Value(EnumType.kmg());
            case TagKind.T6Options:
                return new UInt32Value(EnumType.kmh());
            case TagKind.XClipPathUnits:
                return new UInt32Value(EnumType.kmi());
            case TagKind.YClipPathUnits:
                return new UInt32Value(EnumType.kmj());
            case TagKind.ProfileType:
                return new UInt32Value(EnumType.kmk());
            case TagKind.CodingMethods:
                return new UInt32Value(EnumType.kml());
            case TagKind.T82ptions:
                return new UInt32Value(EnumType.kmm());
            case TagKind.JPEGInterchangeFormat:
                return new UInt32Value(EnumType.kmn());
            case TagKind.JPEGInterchangeFormatLength:
                return new UInt32Value(EnumType.kmo());
            case TagKind.MDFileTag:
                return new UInt32Value(EnumType.kmp());
            case TagKind.StandardOutputSensitivity:
                return new UInt32Value(EnumType.kmq());
            case TagKind.RecommendedExposureIndex:
                return new UInt32Value(EnumType.kmr());
            case TagKind.ISOSpeed:
                return new UInt32Value(EnumType.kms());
            case TagKind.ISOSpeedLatitudeyyy:
                return new UInt32Value(EnumType.kmt());
            case TagKind.ISOSpeedLatitudezzz:
                return new UInt32Value(EnumType.kmu());
            case TagKind.FaxRecvParams:
                return new UInt32Value(EnumType.kmv());
            case TagKind.FaxRecvTime:
                return new UInt32Value(EnumType.kmw());
            case TagKind.ImageNumber:
                return new UInt32Value(EnumType.kmx());
            case TagKind.FreeOffsets:
                // Tags from FreeOffsets through SubIFDs get UnsignedIntArray, the multi-value Long
                // holder in Create.
                return new UnsignedIntArray(EnumType.kmy());
            case TagKind.FreeByteCounts:
                return new UnsignedIntArray(EnumType.kmz());
            case TagKind.ColorResponseUnit:
                return new UnsignedIntArray(EnumType.kna());
            case TagKind.TileOffsets:
                return new UnsignedIntArray(EnumType.knb());
            case TagKind.SMinSampleValue:
                return new UnsignedIntArray(EnumType.knc());
            case TagKind.SMaxSampleValue:
                return new UnsignedIntArray(EnumType.knd());
            case TagKind.JPEGQTables:
                return new UnsignedIntArray(EnumType.kne());
            case TagKind.JPEGDCTables:
                return new UnsignedIntArray(EnumType.knf());
            case TagKind.JPEGACTables:
                return new UnsignedIntArray(EnumType.kng());
            case TagKind.StripRowCounts:
                return new UnsignedIntArray(EnumType.knh());
            case TagKind.IntergraphRegisters:
                return new UnsignedIntArray(EnumType.kni());
            case TagKind.TimeZoneOffset:
                return new UnsignedIntArray(EnumType.knj());
            case TagKind.SubIFDs:
                return new UnsignedIntArray(EnumType.knk());
            case TagKind.ImageWidth:
                // Image and tile dimensions, rows per strip, the bad fax line counts and the pixel
                // dimensions use fdg. Create never returns this class, so these tags only get it
                // through this lookup.
                return new fdg(EnumType.knl());
            case TagKind.ImageLength:
                return new fdg(EnumType.knm());
            case TagKind.RowsPerStrip:
                return new fdg(EnumType.knn());
            case TagKind.TileWidth:
                return new fdg(EnumType.kno());
            case TagKind.TileLength:
                return new fdg(EnumType.knp());
            case TagKind.BadFaxLines:
                return new fdg(EnumType.knq());
            case TagKind.ConsecutiveBadFaxLines:
                return new fdg(EnumType.knr());
            case TagKind.PixelXDimension:
                return new fdg(EnumType.kns());
            case TagKind.PixelYDimension:
                return new fdg(EnumType.knt());
            case TagKind.StripByteCounts:
                // Strip offsets and byte counts, tile byte counts and ImageLayer use
                // ShortOrLongList. Create has no case that returns this class either.
                return new ShortOrLongList(EnumType.knv());
            case TagKind.StripOffsets:
                return new ShortOrLongList(EnumType.knu());
            case TagKind.TileByteCounts:
                return new ShortOrLongList(EnumType.knw());
            case TagKind.ImageLayer:
                return new ShortOrLongList(EnumType.knx());
            case TagKind.XPosition:
                // Tags from XPosition through GPSDestDistance hold one unsigned rational in
                // RationalTag, the class Create picks for a single Rational.
                return new RationalTag(EnumType.kny());
            case TagKind.YPosition:
                return new RationalTag(EnumType.knz());
            case TagKind.XResolution:
                return new RationalTag(EnumType.koa());
            case TagKind.YResolution:
                return new RationalTag(EnumType.kob());
            case TagKind.BatteryLevel:
                return new RationalTag(EnumType.koc());
            case TagKind.ExposureTime:
                return new RationalTag(EnumType.kod());
            case TagKind.FNumber:
                return new RationalTag(EnumType.koe());
            case TagKind.MDScalePixel:
                return new RationalTag(EnumType.kof());
            case TagKind.CompressedBitsPerPixel:
                return new RationalTag(EnumType.kog());
            case TagKind.ApertureValue:
                return new RationalTag(EnumType.koh());
            case TagKind.MaxApertureValue:
                return new RationalTag(EnumType.koi());
            case TagKind.SubjectDistance:
                return new RationalTag(EnumType.koj());
            case TagKind.FocalLength:
                return new RationalTag(EnumType.kok());
            case TagKind.FlashEnergy2:
                return new RationalTag(EnumType.kol());
            case TagKind.FocalPlaneXResolution2:
                return new RationalTag(EnumType.kom());
            case TagKind.FocalPlaneYResolution2:
                return new RationalTag(EnumType.kon());
            case TagKind.ExposureIndex2:
                return new RationalTag(EnumType.koo());
            case TagKind.Humidity:
                return new RationalTag(EnumType.kop());
            case TagKind.Pressure:
                return new RationalTag(EnumType.koq());
            case TagKind.Acceleration:
                return new RationalTag(EnumType.kor());
            case TagKind.FlashEnergy:
                return new RationalTag(EnumType.kos());
            case TagKind.FocalPlaneXResolution:
                return new RationalTag(EnumType.kot());
            case TagKind.FocalPlaneYResolution:
                return new RationalTag(EnumType.kou());
            case TagKind.ExposureIndex:
                return new RationalTag(EnumType.kov());
            case TagKind.DigitalZoomRatio:
                return new RationalTag(EnumType.kow());
            case TagKind.GPSAltitude:
                return new RationalTag(EnumType.kox());
            case TagKind.GPSDOP:
                return new RationalTag(EnumType.koy());
            case TagKind.GPSSpeed:
                return new RationalTag(EnumType.koz());
            case TagKind.GPSTrack:
                return new RationalTag(EnumType.kpa());
            case TagKind.GPSImgDirection:
                return new RationalTag(EnumType.kpb());
            case TagKind.GPSDestBearing:
                return new RationalTag(EnumType.kpc());
            case TagKind.GPSDestDistance:
                return new RationalTag(EnumType.kpd());
            case TagKind.WhitePoint:
                // Tags from WhitePoint through LensSpecification get bil, the multi-value Rational
                // holder in Create.
                return new bil(EnumType.kpe());
            case TagKind.PrimaryChromaticities:
                return new bil(EnumType.kpf());
            case TagKind.YCbCrCoefficients:
                return new bil(EnumType.kpg());
            case TagKind.ReferenceBlackWhite:
                return new bil(EnumType.kph());
            case TagKind.GPSLatitude:
                return new bil(EnumType.kpi());
            case TagKind.GPSLongitude:
                return new bil(EnumType.kpj());
            case TagKind.GPSTimestamp:
                return new bil(EnumType.kpk());
            case TagKind.GPSDestLatitude:
                return new bil(EnumType.kpl());
            case TagKind.GPSDestLongitude:
                return new bil(EnumType.kpm());
            case TagKind.LensSpecification:
                return new bil(EnumType.kpn());
            case TagKind.OldSubfileType:
                // Tags from OldSubfileType through GPSDifferential hold one unsigned 16-bit value
                // in UShortConverter.
                return new UShortConverter(EnumType.kpo());
            case TagKind.Compression:
                return new UShortConverter(EnumType.kpp());
            case TagKind.PhotometricInterpretation:
                return new UShortConverter(EnumType.kpq());
            case TagKind.Thresholding:
                return new UShortConverter(EnumType.kpr());
            case TagKind.CellWidth:
                return new UShortConverter(EnumType.kps());
            case TagKind.CellLength:
                return new UShortConverter(EnumType.kpt());
            case TagKind.FillOrder:
                return new UShortConverter(EnumType.kpu());
            case TagKind.Orientation:
                return new UShortConverter(EnumType.kpv());
            case TagKind.SamplesPerPixel:
                return new UShortConverter(EnumType.kpw());
            case TagKind.PlanarConfiguration:
                return new UShortConverter(EnumType.kpx());
            case TagKind.Predictor:
                return new UShortConverter(EnumType.kpy());
            case TagKind.GrayResponseUnit:
                return new UShortConverter(EnumType.kpz());
            case TagKind.ResolutionUnit:
                return new UShortConverter(EnumType.kqa());
            case TagKind.CleanFaxData:
                return new UShortConverter(EnumType.kqb());
            case TagKind.InkSet:
                return new UShortConverter(EnumType.kqc());
            case TagKind.NumberOfInks:
                return new UShortConverter(EnumType.kqd());
            case TagKind.DotRange:
                return new UShortConverter(EnumType.kqe());
            case TagKind.Indexed:
                return new UShortConverter(EnumType.kqf());
            case TagKind.OPIProxy:
                return new UShortConverter(EnumType.kqg());
            case TagKind.JPEGProc:
                return new UShortConverter(EnumType.kqh());
            case TagKind.JPEGRestartInterval:
                return new UShortConverter(EnumType.kqi());
            case TagKind.YCbCrPositioning:
                return new UShortConverter(EnumType.kqj());
            case TagKind.Rating:
                return new UShortConverter(EnumType.kqk());
            case TagKind.RatingPercent:
                return new UShortConverter(EnumType.kql());
            case TagKind.ExposureProgram:
                return new UShortConverter(EnumType.kqm());
            case TagKind.Interlace:
                return new UShortConverter(EnumType.kqn());
            case TagKind.SelfTimerMode:
                return new UShortConverter(EnumType.kqo());
            case TagKind.SensitivityType:
                return new UShortConverter(EnumType.kqp());
            case TagKind.MeteringMode:
                return new UShortConverter(EnumType.kqq());
            case TagKind.LightSource:
                return new UShortConverter(EnumType.kqr());
            case TagKind.FocalPlaneResolutionUnit2:
                return new UShortConverter(EnumType.kqs());
            case TagKind.SensingMethod2:
                return new UShortConverter(EnumType.kqt());
            case TagKind.Flash:
                return new UShortConverter(EnumType.kqu());
            case TagKind.ColorSpace:
                return new UShortConverter(EnumType.kqv());
            case TagKind.FocalPlaneResolutionUnit:
                return new UShortConverter(EnumType.kqw());
            case TagKind.SensingMethod:
                return new UShortConverter(EnumType.kqx());
            case TagKind.CustomRendered:
                return new UShortConverter(EnumType.kqy());
            case TagKind.ExposureMode:
                return new UShortConverter(EnumType.kqz());
            case TagKind.WhiteBalance:
                return new UShortConverter(EnumType.kra());
            case TagKind.FocalLengthIn35mmFilm:
                return new UShortConverter(EnumType.krb());
            case TagKind.SceneCaptureType:
                return new UShortConverter(EnumType.krc());
            case TagKind.GainControl:
                return new UShortConverter(EnumType.krd());
            case TagKind.Contrast:
                return new UShortConverter(EnumType.kre());
            case TagKind.Saturation:
                return new UShortConverter(EnumType.krf());
            case TagKind.Sharpness:
                return new UShortConverter(EnumType.krg());
            case TagKind.SubjectDistanceRange:
                return new UShortConverter(EnumType.krh());
            case TagKind.GPSDifferential:
                return new UShortConverter(EnumType.kri());
            case TagKind.BitsPerSample:
                // Tags from BitsPerSample through SubjectLocation get ShortArrayTag, the
                // multi-value Short holder.
                return new ShortArrayTag(EnumType.krj());
            case TagKind.MinSampleValue:
                return new ShortArrayTag(EnumType.krk());
            case TagKind.MaxSampleValue:
                return new ShortArrayTag(EnumType.krl());
            case TagKind.GrayResponseCurve:
                return new ShortArrayTag(EnumType.krm());
            case TagKind.ColorMap:
                return new ShortArrayTag(EnumType.krn());
            case TagKind.ExtraSamples:
                return new ShortArrayTag(EnumType.kro());
            case TagKind.PageNumber:
                return new ShortArrayTag(EnumType.krp());
            case TagKind.TransferFunction:
                return new ShortArrayTag(EnumType.krq());
            case TagKind.HalftoneHints:
                return new ShortArrayTag(EnumType.krr());
            case TagKind.SampleFormat:
                return new ShortArrayTag(EnumType.krs());
            case TagKind.TransferRange:
                return new ShortArrayTag(EnumType.krt());
            case TagKind.DefaultImageColor:
                return new ShortArrayTag(EnumType.kru());
            case TagKind.JPEGLosslessPredictors:
                return new ShortArrayTag(EnumType.krv());
            case TagKind.JPEGPointTransforms:
                return new ShortArrayTag(EnumType.krw());
            case TagKind.YCbCrSubsampling:
                return new ShortArrayTag(EnumType.krx());
            case TagKind.CFARepeatPatternDim:
                return new ShortArrayTag(EnumType.kry());
            case TagKind.IntergraphPacketData:
                return new ShortArrayTag(EnumType.krz());
            case TagKind.ISOSpeedRatings:
                return new ShortArrayTag(EnumType.ksa());
            case TagKind.SubjectArea:
                return new ShortArrayTag(EnumType.ksb());
            case TagKind.SubjectLocation:
                return new ShortArrayTag(EnumType.ksc());
            case TagKind.ShutterSpeedValue:
                // These six tags hold one signed rational in aaz, which matches Create's single
                // SignedRational case.
                return new aaz(EnumType.ksd());
            case TagKind.BrightnessValue:
                return new aaz(EnumType.kse());
            case TagKind.ExposureBiasValue:
                return new aaz(EnumType.ksf());
            case TagKind.AmbientTemperature:
                return new aaz(EnumType.ksg());
            case TagKind.WaterDepth:
                return new aaz(EnumType.ksh());
            case TagKind.CameraElevationAngle:
                return new aaz(EnumType.ksi());
            case TagKind.Decode:
                // Decode is the only tag built as a SignedRationalArray, the multi-value signed
                // rational holder.
                return new SignedRationalArray(EnumType.ksj());
            case TagKind.ImageDescription:
                // Text tags from ImageDescription through GPSDateStamp all use AsciiTag, the same
                // class Create returns for Ascii at any count.
                return new AsciiTag(EnumType.ksk());
            case TagKind.Make:
                return new AsciiTag(EnumType.ksl());
            case TagKind.Model:
                return new AsciiTag(EnumType.ksm());
            case TagKind.Software:
                return new AsciiTag(EnumType.ksn());
            case TagKind.DateTime:
                return new AsciiTag(EnumType.kso());
            case TagKind.Artist:
                return new AsciiTag(EnumType.ksp());
            case TagKind.HostComputer:
                return new AsciiTag(EnumType.ksq());
            case TagKind.Copyright:
                return new AsciiTag(EnumType.ksr());
            case TagKind.DocumentName:
                return new AsciiTag(EnumType.kss());
            case TagKind.PageName:
                return new AsciiTag(EnumType.kst());
            case TagKind.InkNames:
                return new AsciiTag(EnumType.ksu());
            case TagKind.TargetPrinter:
                return new AsciiTag(EnumType.ksv());
            case TagKind.ImageID:
                return new AsciiTag(EnumType.ksw());
            case TagKind.MDLabName:
                return new AsciiTag(EnumType.ksx());
            case TagKind.MDSampleInfo:
                return new AsciiTag(EnumType.ksy());
            case TagKind.MDPrepDate:
                return new AsciiTag(EnumType.ksz());
            case TagKind.MDPrepTime:
                return new AsciiTag(EnumType.kta());
            case TagKind.MDFileUnits:
                return new AsciiTag(EnumType.ktb());
            case TagKind.SEMInfo:
                return new AsciiTag(EnumType.ktc());
            case TagKind.SpectralSensitivity:
                return new AsciiTag(EnumType.ktd());
            case TagKind.DateTimeOriginal:
                return new AsciiTag(EnumType.kte());
            case TagKind.DateTimeDigitized:
                return new AsciiTag(EnumType.ktf());
            case TagKind.SubsecTime:
                return new AsciiTag(EnumType.ktg());
            case TagKind.SubsecTimeOriginal:
                return new AsciiTag(EnumType.kth());
            case TagKind.SubsecTimeDigitized:
                return new AsciiTag(EnumType.kti());
            case TagKind.RelatedSoundFile:
                return new AsciiTag(EnumType.ktj());
            case TagKind.FaxSubaddress:
                return new AsciiTag(EnumType.ktk());
            case TagKind.OffsetTime:
                return new AsciiTag(EnumType.ktl());
            case TagKind.OffsetTimeOriginal:
                return new AsciiTag(EnumType.ktm());
            case TagKind.OffsetTimeDigitized:
                return new AsciiTag(EnumType.ktn());
            case TagKind.SecurityClassification:
                return new AsciiTag(EnumType.kto());
            case TagKind.ImageHistory:
                return new AsciiTag(EnumType.ktp());
            case TagKind.ImageUniqueID:
                return new AsciiTag(EnumType.ktq());
            case TagKind.OwnerName:
                return new AsciiTag(EnumType.ktr());
            case TagKind.SerialNumber:
                return new AsciiTag(EnumType.kts());
            case TagKind.LensMake:
                return new AsciiTag(EnumType.ktt());
            case TagKind.LensModel:
                return new AsciiTag(EnumType.ktu());
            case TagKind.LensSerialNumber:
                return new AsciiTag(EnumType.ktv());
            case TagKind.GDALMetadata:
                return new AsciiTag(EnumType.ktw());
            case TagKind.GDALNoData:
                return new AsciiTag(EnumType.ktx());
            case TagKind.InteroperabilityIndex:
                return new AsciiTag(EnumType.kty());
            case TagKind.GPSLongitudeRef:
                return new AsciiTag(EnumType.ktz());
            case TagKind.GPSSatellites:
                return new AsciiTag(EnumType.kua());
            case TagKind.GPSStatus:
                return new AsciiTag(EnumType.kub());
            case TagKind.GPSMeasureMode:
                return new AsciiTag(EnumType.kuc());
            case TagKind.GPSSpeedRef:
                return new AsciiTag(EnumType.kud());
            case TagKind.GPSTrackRef:
                return new AsciiTag(EnumType.kue());
            case TagKind.GPSImgDirectionRef:
                return new AsciiTag(EnumType.kuf());
            case TagKind.GPSMapDatum:
                return new AsciiTag(EnumType.kug());
            case TagKind.GPSDestLatitudeRef:
                return new AsciiTag(EnumType.kuh());
            case TagKind.GPSDestLongitudeRef:
                return new AsciiTag(EnumType.kui());
            case TagKind.GPSDestBearingRef:
                return new AsciiTag(EnumType.kuj());
            case TagKind.GPSDestDistanceRef:
                return new AsciiTag(EnumType.kuk());
            case TagKind.GPSDateStamp:
                return new AsciiTag(EnumType.kul());
            case TagKind.FileSource:
                // FileSource and SceneType get the single-value byte holder with type Undefined
                // instead of Byte.
                return new ByteValueCollection(EnumType.kvd(), TiffFieldType2.Undefined);
            case TagKind.SceneType:
                return new ByteValueCollection(EnumType.kve(), TiffFieldType2.Undefined);
            case TagKind.JPEGTables:
                // Tags from JPEGTables through ImageSourceData get ByteTag with type Undefined,
                // the multi-value form Create builds for Undefined.
                return new ByteTag(EnumType.kur(), TiffFieldType2.Undefined);
            case TagKind.OECF:
                return new ByteTag(EnumType.kus(), TiffFieldType2.Undefined);
            case TagKind.ExifVersion:
                return new ByteTag(EnumType.kut(), TiffFieldType2.Undefined);
            case TagKind.ComponentsConfiguration:
                return new ByteTag(EnumType.kuu(), TiffFieldType2.Undefined);
            case TagKind.MakerNote:
                return new ByteTag(EnumType.kuv(), TiffFieldType2.Undefined);
            case TagKind.FlashpixVersion:
                return new ByteTag(EnumType.kuw(), TiffFieldType2.Undefined);
            case TagKind.SpatialFrequencyResponse:
                return new ByteTag(EnumType.kux(), TiffFieldType2.Undefined);
            case TagKind.SpatialFrequencyResponse2:
                return new ByteTag(EnumType.kuy(), TiffFieldType2.Undefined);
            case TagKind.Noise:
                return new ByteTag(EnumType.kuz(), TiffFieldType2.Undefined);
            case TagKind.CFAPattern:
                return new ByteTag(EnumType.kva(), TiffFieldType2.Undefined);
            case TagKind.DeviceSettingDescription:
                return new ByteTag(EnumType.kvb(), TiffFieldType2.Undefined);
            case TagKind.ImageSourceData:
                return new ByteTag(EnumType.kvc(), TiffFieldType2.Undefined);
            case TagKind.XPTitle:
                // The XP tags use ent. The three tags after them use FlexibleValue, and Create
                // returns neither class.
                return new ent(EnumType.kum());
            case TagKind.XPComment:
                return new ent(EnumType.kun());
            case TagKind.XPAuthor:
                return new ent(EnumType.kuo());
            case TagKind.XPKeywords:
                return new ent(EnumType.kup());
            case TagKind.XPSubject:
                return new ent(EnumType.kuq());
            case TagKind.UserComment:
                return new FlexibleValue(EnumType.kma());
            case TagKind.GPSProcessingMethod:
                return new FlexibleValue(EnumType.kmb());
            case TagKind.GPSAreaInformation:
                return new FlexibleValue(EnumType.kmc());
            default:
                // Unlisted tags fall through to null, which the public overloads pass back after
                // the cast.
                return null;
        }
    }
}
