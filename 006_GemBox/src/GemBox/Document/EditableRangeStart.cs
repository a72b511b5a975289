/*
 * Marks the start of an editable range by a non-null Id set once at construction. It also carries
 * a settable Editor and EditorGroup and two optional revision numbers held in ckqh and ckqi.
 * CreateCopy goes through a private constructor that carries all five values over, so a copy made
 * for another document keeps the same range data.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document
{
	public sealed partial class EditableRangeStart : Inline
	{
		public EditableRangeStart(DocumentModel document, string id)
		: base(document)
		{
			if (id == null)
				throw new ArgumentNullException(("id"));
			this.ckqe = id;
		}

		/// <summary>
		/// Id passes the public constructor's null check. The other four values are copied one by
		/// one, and revision numbers that are null stay null in the copy.
		/// </summary>
		private EditableRangeStart(DocumentModel document, EditableRangeStart source)
		: this(document, source.Id)
		{
			this.Editor = source.Editor;
			this.EditorGroup = source.EditorGroup;
			this.SetRevisionStart(source.GetRevisionStart());
            this.SetRevisionEnd(source.GetRevisionEnd());
        }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.EditableRangeStart; }
		}

		public string Id
		{
			get { return ckqe; }
		}

		public string Editor
		{
			get { return ckqf; }
			// Any value, null included, is stored as given with no check.
			set { ckqf = value; }
		}

		public EditingGroup EditorGroup
		{
			get { return ckqg; }
			set { ckqg = value; }
		}

		internal int? GetRevisionStart()
		{
			return ckqh;
		}

		internal void SetRevisionStart(int? value)
		{
			ckqh = value;
		}

		internal int? GetRevisionEnd()
		{
			return ckqi;
        }

        internal void SetRevisionEnd(int? value)
        {
            ckqi = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get { return string.Format(CultureInfo.InvariantCulture, ("{0}, Id = {1}"), base.DebuggerDisplay, Id); }
		}

		internal override Element CreateCopy(DocumentModel document)
		{
			return new EditableRangeStart(document, this);
		}

		public EditableRangeStart Clone()
		{
			return (EditableRangeStart)(base.Clone(false));
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.__n284780ed306f8c02d88f2796(this);
		}
	}
}
