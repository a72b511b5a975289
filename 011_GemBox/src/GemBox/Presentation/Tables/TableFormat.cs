/*
 * Wraps the appearance data of a table, reading and writing style, style options and fill through
 * an ITableFormat owner using the get and set keys of TableFormatData. The Style accessors keep
 * track of which container a TableStyle belongs to. The setter attaches a style that has no
 * container to this table. The getter drops a stored style that now belongs to another table, or
 * to a style collection other than the presentation's. ToData carries only the fill.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents the appearance of a <see cref="Table"/> object.
    /// </summary>
    public sealed class TableFormat
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITableFormat owner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FillFormat _fill;

        internal TableFormat(ITableFormat owner)
        {
            this.owner = owner;
        }

        public TableStyle Style
        {
            get
            {
                // Reading can change state. A stored style that belongs elsewhere is cleared from
                // the owner, and null is returned.
                var style = this.owner.Select<TableStyle>(TableFormatData.StyleGet);
                if (style != null)
                {
                    // Style treats the owner as a Table. Any other ITableFormat causes an
                    // InvalidCastException here.
                    var parent = (Table)this.owner;
                    bool detach = false;

                    // A style counts as belonging elsewhere if its container is a different Table,
                    // or a TableStyleCollection that is not Presentation.TableStyles. A style with
                    // no container is kept.
                    if (style.GetContainer() is Table styleParent)
                    {
                        if (styleParent != parent)
                            detach = true;
                    }
                    else if (style.GetContainer() is TableStyleCollection styleParentCollection &&
                        styleParentCollection != parent.Frame.Slide.Presentation.TableStyles)
                    {
                        detach = true;
                    }

                    if (detach)
                    {
                        // Storing null removes the foreign style, so the next read returns null
                        // without running these checks.
                        this.owner.Add(TableFormatData.StyleSet, (TableStyle)null);
                        return null;
                    }
                }
                return style;
            }

            set
            {
                var parent = (Table)this.owner;
                if (value != null)
                {
                    // A style with no container is adopted by this table. A style owned by another
                    // table throws. A style in any style collection is stored as it is.
                    if (value.GetContainer() == null)
                    {
                        value.SetContainer(parent);
                    }
                    else if (value.GetContainer() is Table styleParent && styleParent != parent)
                    {
                        throw new ArgumentException("TableStyle already belongs to some other container document.");
                    }
                }
                else
                {
                    // When clearing, the current style is released only if this table owns it. A
                    // style from a collection keeps its container.
                    var currentStyle = this.owner.Select<TableStyle>(TableFormatData.StyleGet);
                    if (currentStyle?.GetContainer() is Table currentParent && currentParent == parent)
                        currentStyle.SetContainer(null);
                }

                this.owner.Add(TableFormatData.StyleSet, value);
            }
        }

        /// <summary>
        /// Gets or sets the table style options.
        /// </summary>
        public TableStyleOptions StyleOptions
        {
            // When no options are stored, the nullable value falls back to the default
            // TableStyleOptions.
            get { return this.owner.Select<TableStyleOptions?>(TableFormatData.StyleOptionsGet).GetValueOrDefault(); }
            set { this.owner.Add(TableFormatData.StyleOptionsSet, (TableStyleOptions?)value); }
        }

        /// <summary>
        /// Gets or sets the fill format for the table background.
        /// </summary>
        public FillFormat Fill
        {
            // Assigning copies the data of the given fill into this format's Fill. Null passes
            // null to SetData.
            [param: AllowNull]
            set { Fill.SetData(value?.GetData()); }
        }

        internal TableFormatData ToData()
        {
            // Style and StyleOptions are not part of this snapshot, only the fill.
            return new TableFormatData()
            {
                Fill = Fill.ToData()
            };
        }
    }
}
