/*
 * Base for interned formatting records: subclasses supply field equality and hash input, and
 * sealing freezes the hash so an instance can serve as a stable dictionary key.
 */
using System;
using System.Diagnostics;

// <summary>
// Serves as a base class for classes which represent PDF content formatting operations.
// </summary>
namespace GemBox.Pdf.Content
{
	internal abstract class PdfFormatData<T> : IEquatable<T> where T : PdfFormatData<T>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int hashCode = -1;

		protected abstract PdfContentFormatTypes FormatTypes { get; }

		public bool IsSealed
		{
			get => this.hashCode != -1;
			protected set => this.Seal();
		}

		protected abstract bool EqualsData(T other);

		protected abstract void AddHashCodes(ref HashCode hashCode);

		protected virtual void CloneDeepMembers(PdfCloneContext context)
		{
		}

		public bool EqualsRendering(PdfFormatData<T> other, PdfContentFormatTypes formatTypes)
		{
			if (!PdfFormatHelper.IsSet(this.FormatTypes, formatTypes))
			{
				return true;
			}

			// Compares identity, not fields, so two equal but separate instances count as
			// different here.
			return ReferenceEquals(this, other);
		}

		public bool Equals(T other)
		{
			return ReferenceEquals(other, this) || this.EqualsData(other);
		}

		public sealed override bool Equals(object obj)
		{
			return obj is T other && this.Equals(other);
		}

		public sealed override int GetHashCode()
		{
			if (this.hashCode == -1)
				return this.CalculateHashCode();

			return this.hashCode;
		}

		public void Seal()
		{
			this.hashCode = this.CalculateHashCode();
		}

		private int CalculateHashCode()
		{
			var hashCode = new HashCode();
			this.AddHashCodes(ref hashCode);

			return hashCode.ToHashCode() & int.MaxValue;
		}

		public virtual T Clone(PdfCloneContext context)
		{
			var clone = (T)this.MemberwiseClone();
			// MemberwiseClone copies the cached hash; resetting it leaves the clone unsealed and
			// free to change before it is interned.
			clone.hashCode = -1;
			clone.CloneDeepMembers(context);

			return clone;
		}

		protected void Set<TValue>(ref TValue field, TValue value)
		{
			field = value;
		}

		protected static void CloneField(ref GemBox.Pdf.Objects.PdfBasicObject field, PdfCloneContext context)
		{
			// Only containers go through the context; other basic objects stay shared with the
			// source.
			if (field?.IsContainer == true)
			{
				field = context.GetOrClone((GemBox.Pdf.Objects.PdfBasicContainer)field);
			}
		}
	}
}
