using GemBox.Document.Tracking;
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document
{
	/// <summary>
	/// Represents special characters in a document.
	/// </summary>
	/// <remarks>
	/// Some of special characters must be always stored with value of <see cref="CharacterType"/> property other than <see cref="SpecialCharacterType.Undefined"/>.
	/// Such are following: <see cref="SpecialCharacterType.ColumnBreak"/>, <see cref="SpecialCharacterType.LineBreak"/>, <see cref="SpecialCharacterType.PageBreak"/> and <see cref="SpecialCharacterType.Tab"/>.
	/// </remarks>
	public sealed class SpecialCharacter : Inline
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SpecialCharacter"/> class.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="specialCharacterType">Special character type.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		public SpecialCharacter(DocumentModel document, SpecialCharacterType specialCharacterType) : base(document)
		{
			// The type is stored as given, Undefined included, because the setter performs no
			// check.
			this.CharacterType = specialCharacterType;
			this.formatHolder = document.GetStyleDefaultsFactory().batj();
		}

		/// <summary>
		/// Reuses the public constructor, so the copy starts with default formatting before cnbi
		/// applies the source's copied format, if any.
		/// </summary>
		private SpecialCharacter(DocumentModel document, SpecialCharacter specialCharacter) : this(document, specialCharacter.CharacterType)
		{
			this.cnbi(specialCharacter.cnbh()?.__n48e1707856e22e11d32ed2d8());
		}
		#endregion

		#region Fields
		private FormatHolder formatHolder;
		private SpecialCharacterType characterType;
		#endregion

		#region Properties (instance, public)

		#region CharacterType

		/// <summary>
		/// Gets or sets an enumeration specifying type of a special character.
		/// </summary>
		public SpecialCharacterType CharacterType
		{
			get { return this.characterType; }
			set { this.characterType = value; }
		}
		#endregion

		#region ElementType

		/// <summary>
		/// Gets a <see cref="ElementType.SpecialCharacter"/> value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return GemBox.Document.ElementType.SpecialCharacter; }
		}
		#endregion

		#region Document
		/// <summary>
		/// Gets the <see cref="DocumentModel"/> to which this instance belongs.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public sealed override DocumentModel Document
		{
			// The document comes from the format holder, which every setter keeps non-null by
			// falling back to style defaults.
			get { return this.formatHolder.amjr(); }
		}
		#endregion
		#endregion

		#region Methods (instance, private, explicit, generated)

		/// <remarks>For internal use only.</remarks>
		FormatHolder IFormatHolder<FormatHolder>.__n29a22a76bd96ef50f618c39a()
		{
			return this.formatHolder;
		}

		/// <remarks>For internal use only.</remarks>
		void IFormatHolder<FormatHolder>.__n0424660a842fe683008fdc27(FormatHolder value)
		{
			// Null restores style defaults rather than being stored.
			this.formatHolder = value ?? this.Document.GetStyleDefaultsFactory().batj();
		}

		/// <remarks>For internal use only.</remarks>
		FormatProvider<FormatHolder> IFormatHolder<FormatHolder>.__nef71c5cc4241a50f5fde2974()
		{
			return this.Document.GetStyleDefaultsFactory().bati();
		}

		/// <remarks>For internal use only.</remarks>
		bool IFormatProjectable<FormatHolder>.__n43c0f72cd9b3c58c20343b92<U>(Func<FormatHolder, U> getter, out U value)
		{
			return ProjectionHelper<U>.btdj<U>(this, getter, out value);
		}
		#endregion

		#region Properties (instance, public, override)

		#region CharacterFormat
		/// <summary>
		/// Gets or sets a <see cref="CharacterFormat"/> instance to be applied to an element.
		/// </summary>
		public new CharacterFormat CharacterFormat
		{
			get
			{
				return new CharacterFormat(this);
			}

			[param: System.Diagnostics.CodeAnalysis.AllowNull]
			set
			{
				// Null restores the document's style defaults instead of clearing the holder.
				if (value == null)
				{
					this.formatHolder = this.Document.GetStyleDefaultsFactory().batj();
					return;
				}

				value.clhi(this, ref this.formatHolder);
			}
		}
		#endregion

		#region CharacterFormatRevision
		/// <summary>
		/// Gets or sets a <see cref="CharacterFormatRevision"/> instance representing a tracked change to the <see cref="CharacterFormat"/> applied to an element.
		/// </summary>
		/// <exception cref="InvalidOperationException">Specified <paramref name="value"/> is not <see cref="RevisionType.FormatChange"/>.</exception>
		/// <remarks>
		/// If the element does not have <see cref="CharacterFormatRevision"/> set, the getter will return <c>null</c>.
		/// If value is set to <c>null</c>, removal of the revision will be tracked.
		/// </remarks>
		public new CharacterFormatRevision? CharacterFormatRevision
		{
			get
			{
				// A format without a revision makes the getter return null.
				if (this.CharacterFormat.cyhl == null)
					return null;

				return new CharacterFormatRevision(this, this.CharacterFormat.cyhl);
			}

			set
			{
				if (value == null)
				{
					this.CharacterFormat.cyhl = null;
					return;
				}

				// Only format-change revisions are accepted, and cpbd supplies the stored value.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException(Resources.bkga(-985396229) + value.RevisionType);

				this.CharacterFormat.cyhl = value.cpbd();
			}
		}
		#endregion

		#region DebuggerDisplay

		/// <summary>
		/// For internal use only.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		override protected string DebuggerDisplay
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, Resources.bkga(-985146469), base.DebuggerDisplay, this.CharacterType);
			}
		}
		#endregion
		#endregion

		#region Methods (instance, internal, override)
		internal sealed override Element CloneElement(DocumentModel document)
		{
			// Copies into the target document through the private copy constructor.
			return new SpecialCharacter(document, this);
		}
		#endregion

		#region Methods (instance, public, override)

		/// <summary>
		/// Copies the element and its children.
		/// </summary>
		/// <returns>Cloned instance.</returns>
		public new SpecialCharacter Clone()
		{
			return (SpecialCharacter) this.Clone(false);
		}
		#endregion

		#region Methods (instance, internal, override, generated)

		internal sealed override void Accept(IElementVisitor visitor)
		{
			visitor.__nf074099fbb6763d80c7b9002(this);
		}
		#endregion
	}
}
