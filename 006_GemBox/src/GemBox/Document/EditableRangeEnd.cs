/*
 * Marks the end of an editable range by a string Id that is set once at construction and cannot be
 * null. Copying and cloning keep that Id, the debugger display shows it, and Accept hands the
 * element to its visitor.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document
{
	public sealed partial class EditableRangeEnd : Inline
	{
		public EditableRangeEnd(DocumentModel document, string id)
		: base(document)
		{
			if (id == null)
				throw new ArgumentNullException(("id"));
			this.ckqd = id;
		}

		/// <summary>
		/// Chains to the public constructor, so the copy gets the same Id, which passes the same
		/// null check and cannot be changed later.
		/// </summary>
		private EditableRangeEnd(DocumentModel document, EditableRangeEnd source)
		: this(document, source.Id)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.EditableRangeEnd; }
		}

		public string Id
		{
			get { return ckqd; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get { return string.Format(CultureInfo.InvariantCulture, ("{0}, Id = {1}"), base.DebuggerDisplay, Id); }
		}

		internal override Element CreateCopy(DocumentModel document)
		{
			return new EditableRangeEnd(document, this);
		}

		public EditableRangeEnd Clone()
		{
			return (EditableRangeEnd)(base.Clone(false));
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.__n284780ed306f8c02d88f2796(this);
		}
	}
}
