#pragma warning disable CS1591

using GemBox.Xml;

namespace GemBox.Presentation
{
    /// <summary>
    /// Specifies a list number type.
    /// </summary>
    public enum ListNumberType
    {
        /// <summary>
        /// None.
        /// </summary>
        [XEnum("")]
        None,
        /// <summary>
        /// Arabic (1) decimal plain.
        /// </summary>
        [XEnum("arabicPlain")]
        DecimalPlain,
        /// <summary>
        /// Arabic (1) decimal period.
        /// </summary>
        [XEnum("arabicPeriod")]
        DecimalPeriod,
        /// <summary>
        /// Arabic (1) decimal right parenthesis.
        /// </summary>
        [XEnum("arabicParenR")]
        DecimalRightParenthesis,
        /// <summary>
        /// Upper Roman (I, II, III, IV) numerals period.
        /// </summary>
        [XEnum("romanUcPeriod")]
        UpperRomanPeriod,
        /// <summary>
        /// Upper letter (A, B, C,) period.
        /// </summary>
        [XEnum("alphaUcPeriod")]
        UpperLetterPeriod,
        /// <summary>
        /// Lower letter (a, b, c,) right parenthesis.
        /// </summary>
        [XEnum("alphaLcParenR")]
        LowerLetterRightParenthesis,
        /// <summary>
        /// Lower letter (a, b, c,) period.
        /// </summary>
        [XEnum("alphaLcPeriod")]
        LowerLetterPeriod,
        /// <summary>
        /// Lower Roman (i, ii, iii, iv) numerals period.
        /// </summary>
        [XEnum("romanLcPeriod")]
        LowerRomanPeriod,
        /// <summary>
        /// Arabic (1) decimal parentheses.
        /// </summary>
        [XEnum("arabicParenBoth")]
        DecimalParentheses,
    }

    /// <summary>
    /// Specifies a list type.
    /// </summary>
    public enum ListType
    {
        /// <summary>
        /// None.
        /// </summary>
        [XEnum("buNone")]
        None,
        /// <summary>
        /// Bullet.
        /// </summary>
        [XEnum("buChar")]
        Bullet,
        /// <summary>
        /// Picture.
        /// </summary>
        [XEnum("buBlip")]
        Picture,
        /// <summary>
        /// Number.
        /// </summary>
        [XEnum("buAutoNum")]
        Number,
    }
}
