/*
 * Field attributes that pair enum members with a PDF integer or name, where a missing integer or a
 * null name makes Skip true.
 */
using System;

using System.Diagnostics;

namespace GemBox.Pdf
{
	#region PdfEnumIntegerAttribute

	[AttributeUsage(AttributeTargets.Field)]
	sealed class PdfEnumIntegerAttribute : Attribute
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int? value;

		/// <summary>
		/// Reading Value when Skip is true throws InvalidOperationException from the nullable cast.
		/// </summary>
		public int Value => (int) this.value;

		public bool Skip => this.value == null;

		public PdfEnumIntegerAttribute(int value)
		{
			this.value = value;
		}

		public PdfEnumIntegerAttribute()
		{
		}
	}

	#endregion

	#region PdfEnumNameAttribute

	[AttributeUsage(AttributeTargets.Field)]
	sealed class PdfEnumNameAttribute : Attribute
	{
		public string Name { get; }

		public bool Skip => this.Name == null;

		public PdfEnumNameAttribute(string name)
		{
			this.Name = name;
		}
	}

	#endregion
}
