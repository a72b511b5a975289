namespace GemBox.Presentation
{
    using Xml;

    /// <summary>
    /// Specifies bullet type for list.
    /// </summary>
    public enum ListBulletType
    {
        /// <summary>
        /// Indicates no bullet.
        /// </summary>
        None,

        /// <summary>
        /// Indicates filled round bullet with font name Arial.
        /// </summary>
        [FieldMapping("•", "Arial", "020B0604020202020204", "34", "0")]
        FilledRound,

        /// <summary>
        /// Indicates hollow round bullet with font name Courier New.
        /// </summary>
        [FieldMapping("o", "Courier New", "02070309020205020404", "49", "0")]
        HollowRound,

        /// <summary>
        /// Indicates filled square bullet with font name Wingdings.
        /// </summary>
        [FieldMapping("§", "Wingdings", "05000000000000000000", "2", "2")]
        FilledSquare,

        /// <summary>
        /// Indicates hollow square bullet with font name Wingdings.
        /// </summary>
        [FieldMapping("q", "Wingdings", "05000000000000000000", "2", "2")]
        HollowSquare,

        /// <summary>
        /// Indicates star bullet with font name Wingdings.
        /// </summary>
        [FieldMapping("v", "Wingdings", "05000000000000000000", "2", "2")]
        Star,

        /// <summary>
        /// Indicates arrow bullet with font name Wingdings.
        /// </summary>
        [FieldMapping("Ø", "Wingdings", "05000000000000000000", "2", "2")]
        Arrow,

        /// <summary>
        /// Indicates Checkmark bullet with font name Wingdings.
        /// </summary>
        [FieldMapping("ü", "Wingdings", "05000000000000000000", "2", "2")]
        Checkmark,

        /// <summary>
        /// Indicates bullet that depends on <b>List.CustomBulletChar</b> property.
        /// </summary>
        Custom
    }

    /// <summary>
    /// Specifies number type for list.
    /// </summary>
    public enum ListNumberType
    {
        /// <summary>
        /// Indicates no number.
        /// </summary>
        [XEnum("")]
        None,

        /// <summary>
        /// Indicates decimal plain number.
        /// </summary>
        [XEnum("arabicPlain")]
        DecimalPlain,

        /// <summary>
        /// Indicates decimal number with period.
        /// </summary>
        [XEnum("arabicPeriod")]
        DecimalPeriod,

        /// <summary>
        /// Indicates decimal number with right parenthesis.
        /// </summary>
        [XEnum("arabicParenR")]
        DecimalRightParenthesis,

        /// <summary>
        /// Indicates upper roman number with period.
        /// </summary>
        [XEnum("romanUcPeriod")]
        UpperRomanPeriod,

        /// <summary>
        /// Indicates upper letter with period.
        /// </summary>
        [XEnum("alphaUcPeriod")]
        UpperLetterPeriod,

        /// <summary>
        /// Indicates lower letter with right parenthesis.
        /// </summary>
        [XEnum("alphaLcParenR")]
        LowerLetterRightParenthesis,

        /// <summary>
        /// Indicates lower letter with period.
        /// </summary>
        [XEnum("alphaLcPeriod")]
        LowerLetterPeriod,

        /// <summary>
        /// Indicates lower roman with period.
        /// </summary>
        [XEnum("romanLcPeriod")]
        LowerRomanPeriod,

        /// <summary>
        /// Indicates decimal number with both parentheses.
        /// </summary>
        [XEnum("arabicParenBoth")]
        DecimalParentheses
    }

    /// <summary>
    /// Specifies the type of list.
    /// </summary>
    public enum ListType
    {
        /// <summary>
        /// Indicates no list.
        /// </summary>
        [XEnum("buNone")]
        None = 0,

        /// <summary>
        /// Indicates bullet list.
        /// </summary>
        [XEnum("buChar")]
        Bullet = 1,

        /// <summary>
        /// Indicates picture list.
        /// </summary>
        [XEnum("buBlip")]
        Picture = 2,

        /// <summary>
        /// Indicates number list.
        /// </summary>
        [XEnum("buAutoNum")]
        Number = 3
    }
}
