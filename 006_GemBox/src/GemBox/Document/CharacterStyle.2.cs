/*
 * Defines a named character style whose formatting lives in a FormatOwner held in bbba and reached
 * through the IFormatAccessor members. Each read of CharacterFormat builds a CharacterFormat view
 * over this style. Setting it to null resets the owner, and setting a format lets that format
 * write into bbba by reference. Until the style has a document, the owner is a standalone
 * FormatOwner; the protected Document setter binds the owner to a document and passes the style to
 * that document's format collection. Style comparison checks the base style data first, then the
 * owners.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using DM = GemBox.Document.DocumentModel;

namespace GemBox.Document
{
    /// <summary>
    /// Represents a character style.
    /// </summary>
    public sealed partial class CharacterStyle : Style, IFormatHost<FormatOwner>, IFormatAccessor<FormatOwner>, IFormatSelector<FormatOwner>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterStyle"/> class with the specified name.
        /// </summary>
        /// <param name="name">The name of the style.</param>
        public CharacterStyle(string name) : base(name) => bbba = new FormatOwner();

        #endregion

        /// <summary>
        /// Gets the style type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override StyleType StyleType => StyleType.Character;

        /// <summary>
        /// Gets or sets the character formatting.
        /// </summary>
        public CharacterFormat CharacterFormat
        {
            // Each read returns a new wrapper, so two reads give distinct objects tied to the same
            // style.
            get => new CharacterFormat(this);
            [param: AllowNull] set
            {
                if (value == null)
                {
                    (this as IFormatAccessor<FormatOwner>).__necc2a20c72fd35eb96e70965(null);
                    return;
                }

                // bbba is passed by ref, so bayb may replace the owner; the revision step runs
                // only after that.
                value.bayb(this, ref bbba);

                if (value.bfdm != null)
                    value.bfdm.bdzi(this);
            }
        }

        internal FormatOwner GetFormatOwner() => bbba;

        /// <summary>
        /// Gets or sets the base style of this item.
        /// </summary>
        public CharacterStyle BaseStyle { get => bbaz; set => BaseStyleCore = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override Style BaseStyleCore
        {
            get => bbaz;
            set
            {
                CheckBaseStyle(value);
                // After CheckBaseStyle, a non-null value must be a CharacterStyle, or the cast
                // throws InvalidCastException.
                bbaz = (CharacterStyle)value;
            }
        }

        /// <summary>
        /// Gets the document to which the current <see cref="CharacterStyle"/> belongs.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override DM Document
        {
            get => bbba?.ajao();
            protected set
            {
                // Null throws InvalidOperationException instead of detaching the style from a
                // document.
                if (value == null)
                    throw new InvalidOperationException();

                bbba.ajap(value);
                value.bbks().aeon().awho(this);
            }
        }

        FormatOwner IFormatAccessor<FormatOwner>.__n3af4fa9deeb3af3e657f7e83() => bbba;

        void IFormatAccessor<FormatOwner>.__necc2a20c72fd35eb96e70965(FormatOwner owner)
            => bbba = owner ?? (Document == null ? new FormatOwner() : Document.bbks().aeoo());

        FormatCollection<FormatOwner> IFormatAccessor<FormatOwner>.__n139eb795734c57a2f7d92667() => Document?.bbks().aeon();

        bool IFormatSelector<FormatOwner>.__n3459ec4fbef0a29ef931a738<U>(Func<FormatOwner, U> selector, out U result) => this.bdig(selector, out result);

        internal override Style CreateStyleCopy()
        {
            var target = new CharacterStyle(Name);
            this.bdig(target);
            return target;
        }

        internal override bool IsSameStyle(Style style)
            => base.IsSameStyle(style) && bbba.acbd(((CharacterStyle)style).bbba);

        internal override bool MatchesStyle(Style style)
            => style is CharacterStyle other && IsSameStyle(other) && CharacterFormat.bayb(other.CharacterFormat);
    }
}
