/*
 * A group drawing labelled with a required tag and an optional numeric id; a null tag throws
 * ArgumentNullException.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace External.Fixed.Content
{
	internal sealed class MarkedDrawing : GroupDrawing
	{
		private string tag;
		/// <summary>
		/// Null when the mark carries no id.
		/// </summary>
		private int? id;

		public MarkedDrawing(string tag, int? id)
		{
			if (tag == null)
				throw new ArgumentNullException("tag");

			SetTag(tag);

			this.SetId(id);
		}

		public string Tag
		{
			get { return this.tag; }
		}

		private void SetTag(string tag)
		{
			this.tag = tag;
		}

		public int? Id
		{
			get { return this.id; }
		}

		private void SetId(int? id)
		{
			this.id = id;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DrawingType DrawingType
		{
			get { return DrawingType.Marked; }
		}

		/// <summary>
		/// Writes "Tag=name" and appends ",Id=n" only when an id is present, e.g. Tag=Span,Id=3.
		/// </summary>
		protected override void ToString(StringBuilder stringBuilder)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "Tag={0}", this.Tag);
			if (this.Id != null)
				stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ",Id={0}", this.Id);
		}
	}
}
