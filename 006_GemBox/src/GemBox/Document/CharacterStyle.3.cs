#region Using Directives

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace GemBox.Document
{
	/// <summary>
	/// Represents a character style.
	/// The style represents a collection of properties that affect character.
	/// </summary>
	/// <seealso href="http://www.ecma-international.org/publications/standards/Ecma-376.htm">Standard ECMA-376, Office Open XML File Formats (Part 1)</seealso>
	public sealed partial class CharacterStyle : Style, IFormatOwner<CharacterProperties>, IFormatResolver<CharacterProperties>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CharacterStyle"/> class.
		/// </summary>
		/// <param name="name">The name of the character style.</param>
		public CharacterStyle(string name)
			: base(name)
		{
			// A new style gets empty properties not bound to any document, so Document stays null
			// until it is set.
			this.characterFormat = new();
		}

		#region Properties

		#region StyleType

		/// <summary>
		/// Gets the type of the style.
		/// </summary>
		/// <value>
		/// The type of the style.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override StyleType StyleType
		{
			get { return StyleType.Character; }
		}

		#endregion

		#region CharacterFormat

		/// <summary>
		/// Gets or sets the style's <see cref="GemBox.Document.CharacterFormat"/>, that stores properties like font name, font size, etc.
		/// </summary>
		/// <value>
		/// The style's <see cref="GemBox.Document.CharacterFormat"/>.
		/// </value>
		public CharacterFormat CharacterFormat
		{
			get { return new(this); }
			[param: AllowNull]
			set
			{
				// Null goes through SetProperties, which picks document defaults or empty
				// properties depending on whether the style has a document.
				if (value == null)
					((IFormatOwner<CharacterProperties>)this).SetProperties(null);
				else
				{
					// Passed by ref so SetCharacterFormat can replace the field.
					value.SetCharacterFormat(this, ref this.characterFormat!);

					// The revision is queued for this style, not for an element owner.
					if (value.characterFormatRevision != null)
						value.characterFormatRevision.QueueForStyle(this);
				}
			}
		}

		internal CharacterProperties GetCharacterFormat() => this.characterFormat;

		#endregion

		#region BaseStyle

		/// <summary>
		/// Gets or sets the <see cref="CharacterStyle"/> on which the current character style is based.
		/// </summary>
		/// <value>
		/// The <see cref="CharacterStyle"/> on which the current character style is based.
		/// </value>
		/// <exception cref="ArgumentException">The specified <paramref name="value"/> has a <see cref="StyleType"/> that is different than the current style.</exception>
		/// <exception cref="InvalidOperationException">The current element is already a part of one or more linked styles.</exception>
		/// <exception cref="InvalidOperationException">The specified <paramref name="value"/> is equal to the current style.</exception>
		/// <exception cref="InvalidOperationException">The specified <paramref name="value"/> is already based on the current style.</exception>
		/// <exception cref="InvalidOperationException">The specified <paramref name="value"/> doesn't exist in the same <see cref="DocumentModel"/> as the current style.</exception>
		public CharacterStyle? BaseStyle
		{
			get { return (CharacterStyle?)this.BaseStyleCore; }
			set { this.BaseStyleCore = value; }
		}

		/// <summary>
		/// Gets or sets the style on which the current character style is based.
		/// </summary>
		/// <value>
		/// The style on which the current character style is based.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override Style? BaseStyleCore
		{
			get { return this.baseStyle; }
			set
			{
				// The check runs before the cast and assignment, so a rejected value throws and
				// the previous base style is kept.
				this.CheckBaseStyle(value);
				this.baseStyle = (CharacterStyle?)value;
			}
		}

		#endregion

		#region Document

		/// <summary>
		/// Gets the <see cref="DocumentModel"/> that owns the current element.
		/// </summary>
		/// <value>
		/// The <see cref="DocumentModel"/> that owns the current element.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel? Document
		{
			// Null while the style's format is not bound to a document.
			get { return this.characterFormat?.GetDocument(); }
#pragma warning disable CS8775 // Member must have a non-null value when exiting in some condition.
			protected set
			{
				// A style cannot be detached by setting its document to null.
				if (value == null)
					throw new InvalidOperationException();

				// The format is bound to the document first, then the style is registered in that
				// document's character styles.
				this.characterFormat!.InitializeDocument(value);
				value.GetFormatting().GetCharacterStyles().AddCore(this);
			}
#pragma warning restore CS8775 // Member must have a non-null value when exiting in some condition.
		}

		#endregion

		#endregion

		#region Instance Members

		#region Methods

		internal override Style CloneCore()
		{
			// The copy gets the same name and has no document; CopyCore fills in the rest.
			CharacterStyle result = new(this.Name);
			this.CopyCore(result);

			return result;
		}

		/// <summary>
		/// The base style comparison runs first, and the formats are compared only if it succeeds.
		/// </summary>
		internal override bool HasProperties(Style source) => base.HasProperties(source) &&
			this.characterFormat!.HasProperties(((CharacterStyle)source).characterFormat!);

		/// <summary>
		/// Any style that is not a CharacterStyle is unequal; the formats are compared through the
		/// public wrappers as well as directly.
		/// </summary>
		internal override bool Equals(Style source) => source is CharacterStyle style && this.HasProperties(style) &&
			this.CharacterFormat.HasProperties(style.CharacterFormat);

		#endregion

		#endregion

		#region Explicit Interface Implementations

		#region IFormatOwner<CharacterProperties>

		CharacterProperties IFormatOwner<CharacterProperties>.GetProperties()
		{
			return this.characterFormat;
		}

		void IFormatOwner<CharacterProperties>.SetProperties(CharacterProperties? value)
		{
			// With no document, null becomes empty properties instead of document defaults.
			this.characterFormat = value ?? (this.Document == null ? new() : this.Document.GetFormatting().GetDefaultCharacterProperties());
		}

		CompositeCollection<CharacterProperties>? IFormatOwner<CharacterProperties>.GetCompositeCollectionOrNull()
		{
			// Null when the style has no document, so there is no style collection to resolve
			// against.
			return this.Document?.GetFormatting().GetCharacterStyles();
		}

		bool IFormatResolver<CharacterProperties>.HasProperty<T>(Func<CharacterProperties, T> propertySelector, out T propertyValue)
		{
			return this.HasProperty(propertySelector, out propertyValue);
		}

		#endregion

		#endregion
	}
}
