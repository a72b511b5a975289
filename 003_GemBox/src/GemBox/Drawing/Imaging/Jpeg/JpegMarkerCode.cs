/*
 * Lists marker codes for JPEG, JPEG 2000, JPEG-LS and JPEG extension streams as the byte that
 * follows a 0xFF prefix, each with a readable DescriptionAttribute. Values are grouped by standard
 * rather than sorted. Every value is distinct, so each byte maps to at most one member, and the
 * description text can be read through System.ComponentModel reflection.
 */
namespace GemBox.Drawing.Imaging.Jpeg {
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Backed by byte so that a marker byte read from a stream casts directly; unlisted bytes such
    /// as 0x02 are not defined members. EntropyCodedDataSegment is 0x00, the byte that follows 0xFF
    /// inside scan data, where the pair 0xFF 0x00 stands for a literal 0xFF data byte.
    /// </summary>
    internal enum JpegMarkerCode : byte {

        // Fields.
        [Description("Entropy-coded data segment")]
        EntropyCodedDataSegment = 0x00,

        //ITU T.807:
        [Description("JPEG 2000 Start of codestream")]
        SOC = 0x4F,
        /// <summary>
        /// Core JPEG 2000 markers occupy 0x4F to 0x64 and 0x90 to 0x94; SOT opens each tile-part
        /// header and SOD ends it, after which packet data follows.
        /// </summary>
        [Description("JPEG 2000 Start of tile-part")]
        SOT = 0x90,
        [Description("JPEG 2000 Start of data")]
        SOD = 0x93,
        [Description("JPEG 2000 Image and tile size")]
        SIZ = 0x51,
        [Description("JPEG 2000 Coding style default")]
        COD = 0x52,
        [Description("JPEG 2000 Coding style component")]
        COC = 0x53,
        [Description("JPEG 2000 Quantization default")]
        QCD = 0x5C,
        [Description("JPEG 2000 Quantization component")]
        QCC = 0x5D,
        [Description("JPEG 2000 Region-of-interest")]
        RGN = 0x5E,
        [Description("JPEG 2000 Progression order change")]
        POC = 0x5F,
        [Description("JPEG 2000 Packed packet headers, tile-part header")]
        TLM = 0x55,
        [Description("JPEG 2000 Tile-part lengths")]
        PLM = 0x57,
        [Description("JPEG 2000 Packet length, main header")]
        PLT = 0x58,
        [Description("JPEG 2000 Packet length, tile-part header")]
        PPM = 0x60,
        [Description("JPEG 2000 Packed packet headers, main header")]
        PPT = 0x61,
        [Description("JPEG 2000 Component registration")]
        CRG = 0x63,
        /// <summary>
        /// Named COM_JPEG2000 because the name COM already belongs to the JPEG comment marker at
        /// 0xFE.
        /// </summary>
        [Description("JPEG 2000 Comment")]
        COM_JPEG2000 = 0x64,

        /// <summary>
        /// SOP and EPH occur inside the packet data after SOD rather than in a header, and EPH
        /// carries no length field.
        /// </summary>
        [Description("JPEG 2000 Start of packet")]
        SOP = 0x91,
        [Description("JPEG 2000 End of packet header")]
        EPH = 0x92,

        /// <summary>
        /// Values 0x5A, 0x5B and 0x70 to 0x79 belong to JPEG 2000 extension parts rather than the
        /// core codestream.
        /// </summary>
        [Description("JPEG 2000 extension Quantization default, precinct")]
        QPD = 0x5A,
        [Description("JPEG 2000 extension Quantization component, precinct")]
        QPC = 0x5B,
        [Description("JPEG 2000 extension Variable DC offset")]
        DCO = 0x70,
        [Description("Visual masking")]
        VMS = 0x71,
        [Description("JPEG 2000 extension Downsampling factor style")]
        DFS = 0x72,
        [Description("JPEG 2000 extension Arbitrary decomposition style")]
        ADS = 0x73,
        [Description("JPEG 2000 extension Multiple component transformation definition")]
        MCT = 0x74,
        [Description("JPEG 2000 extension Multiple component collection")]
        MCC = 0x75,
        [Description("JPEG 2000 extension Non-linearity point transformation")]
        NLT = 0x76,
        [Description("JPEG 2000 extension Multiple component transformation ordering")]
        MCO = 0x77,
        [Description("JPEG 2000 extension Component bit depth")]
        CBD = 0x78,
        [Description("JPEG 2000 extension Arbitrary transformation kernels")]
        ATK = 0x79,
        /// <summary>
        /// RLT also comes from an extension part, even though its value 0x94 sits beside the core
        /// tile markers.
        /// </summary>
        [Description("JPEG 2000 extension Precinct length, tile-part header")]
        RLT = 0x94,

        //ITU T.87 (updates T.81):
        [Description("For temporary private use in arithmetic coding")]
        TEM = 0x01,

        //ITU T.81 (T.83):
        [Description("Baseline DCT")]
        SOF0 = 0xC0,
        /// <summary>
        /// C0 to CF select the frame coding process, except C4, C8 and CC, which are DHT, JPG and
        /// DAC, so matching SOF markers by range alone would misread those three.
        /// </summary>
        [Description("Extended sequential DCT, Huffman coding")]
        SOF1 = 0xC1,
        [Description("Progressive DCT, Huffman coding")]
        SOF2 = 0xC2,
        [Description("Lossless (sequential), Huffman coding")]
        SOF3 = 0xC3,
        [Description("Define Huffman table(s)")]
        DHT = 0xC4,
        [Description("Differential sequential DCT, Huffman coding")]
        SOF5 = 0xC5,
        [Description("Differential progressive DCT, Huffman coding")]
        SOF6 = 0xC6,
        [Description("Differential lossless (sequential), Huffman coding")]
        SOF7 = 0xC7,
        [Description("Reserved for JPEG extensions")]
        JPG = 0xC8,
        [Description("Extended sequential DCT, arithmetic coding")]
        SOF9 = 0xC9,
        [Description("Progressive DCT, arithmetic coding")]
        SOF10 = 0xCA,
        [Description("Lossless (sequential), arithmetic coding")]
        SOF11 = 0xCB,
        [Description("Define arithmetic coding conditioning(s)")]
        DAC = 0xCC,
        [Description("Differential sequential DCT, arithmetic coding")]
        SOF13 = 0xCD,
        [Description("Differential progressive DCT, arithmetic coding")]
        SOF14 = 0xCE,
        [Description("Differential lossless (sequential), arithmetic coding")]
        SOF15 = 0xCF,

        /// <summary>
        /// RST0 to RST7 are standalone markers that cycle modulo 8 at each restart interval; for
        /// example, the tenth restart marker is RST1 because 9 mod 8 is 1.
        /// </summary>
        [Description("Restart with modulo 8 count \"0\"")]
        RST0 = 0xD0,
        [Description("Restart with modulo 8 count \"1\"")]
        RST1 = 0xD1,
        [Description("Restart with modulo 8 count \"2\"")]
        RST2 = 0xD2,
        [Description("Restart with modulo 8 count \"3\"")]
        RST3 = 0xD3,
        [Description("Restart with modulo 8 count \"4\"")]
        RST4 = 0xD4,
        [Description("Restart with modulo 8 count \"5\"")]
        RST5 = 0xD5,
        [Description("Restart with modulo 8 count \"6\"")]
        RST6 = 0xD6,
        [Description("Restart with modulo 8 count \"7\"")]
        RST7 = 0xD7,

        /// <summary>
        /// SOI, EOI and the restart markers carry no length, while most other markers are followed
        /// by a two-byte big-endian length that counts itself but not the marker. EOI's value 0xD9
        /// also ends a JPEG 2000 codestream, so that end marker maps to EOI as well.
        /// </summary>
        [Description("Start of image")]
        SOI = 0xD8,
        [Description("End of image")]
        EOI = 0xD9,
        /// <summary>
        /// SOS opens a scan whose header is followed by entropy-coded data, which runs until the
        /// next marker other than a restart marker or a 0xFF 0x00 stuffing pair.
        /// </summary>
        [Description("Start of scan")]
        SOS = 0xDA,
        [Description("Define quantization table(s)")]
        DQT = 0xDB,
        [Description("Define number of lines")]
        DNL = 0xDC,
        [Description("Define restart interval")]
        DRI = 0xDD,
        [Description("Define hierarchical progression")]
        DHP = 0xDE,
        [Description("Expand reference component(s)")]
        EXP = 0xDF,

        /// <summary>
        /// APP0 to APP15 hold length-prefixed application data such as JFIF in APP0, Exif and XMP
        /// in APP1, and ICC profiles in APP2.
        /// </summary>
        [Description("Reserved for application segments 0")]
        APP0 = 0xE0,
        [Description("Reserved for application segments 1")]
        APP1 = 0xE1,
        [Description("Reserved for application segments 2")]
        APP2 = 0xE2,
        [Description("Reserved for application segments 3")]
        APP3 = 0xE3,
        [Description("Reserved for application segments 4")]
        APP4 = 0xE4,
        [Description("Reserved for application segments 5")]
        APP5 = 0xE5,
        [Description("Reserved for application segments 6")]
        APP6 = 0xE6,
        [Description("Reserved for application segments 7")]
        APP7 = 0xE7,
        [Description("Reserved for application segments 8")]
        APP8 = 0xE8,
        [Description("Reserved for application segments 9")]
        APP9 = 0xE9,
        [Description("Reserved for application segments 10")]
        APP10 = 0xEA,
        [Description("Reserved for application segments 11")]
        APP11 = 0xEB,
        [Description("Reserved for application segments 12")]
        APP12 = 0xEC,
        [Description("Reserved for application segments 13")]
        APP13 = 0xED,
        [Description("Reserved for application segments 14")]
        APP14 = 0xEE,
        [Description("Reserved for application segments 15")]
        APP15 = 0xEF,

        /// <summary>
        /// JPG9 to JPG13 cover 0xF9 to 0xFD, while 0xF0 to 0xF8 belong to the JPEG extension and
        /// JPEG-LS members listed below.
        /// </summary>
        [Description("Reserved for JPEG extensions 9")]
        JPG9 = 0xF9,
        [Description("Reserved for JPEG extensions 10")]
        JPG10 = 0xFA,
        [Description("Reserved for JPEG extensions 11")]
        JPG11 = 0xFB,
        [Description("Reserved for JPEG extensions 12")]
        JPG12 = 0xFC,
        [Description("Reserved for JPEG extensions 13")]
        JPG13 = 0xFD,
        [Description("Comment")]
        COM = 0xFE,

        //ITU T.84 (T.81):
        [Description("JPEG Version 1 extension Version")]
        VER = 0xF0,
        [Description("JPEG Version 1 extension Define tiled image")]
        DTI = 0xF1,
        [Description("JPEG Version 1 extension Define tile")]
        DTT = 0xF2,
        [Description("JPEG Version 1 extension Selectively refined frame")]
        SRF = 0xF3,
        [Description("JPEG Version 1 extension Selectively refined scan")]
        SRS = 0xF4,
        [Description("JPEG Version 1 extension Define component registration")]
        DCR = 0xF5,
        [Description("JPEG Version 1 extension Define quantizer scale selection")]
        DQS = 0xF6,

        //ITU T.87 (updates T.81):
        [Description("JPEG-LS Start of Frame")]
        SOF55 = 0xF7,
        /// <summary>
        /// SOF55 at 0xF7 starts a JPEG-LS frame and LSE at 0xF8 carries its preset parameters, so
        /// no reserved JPG member takes those two values.
        /// </summary>
        [Description("JPEG-LS preset parameters")]
        LSE = 0xF8,
    }
}
