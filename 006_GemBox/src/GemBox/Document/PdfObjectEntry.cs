/*
 * Wraps a PdfDictionary with two optional entries: a name built from a PdfVersion, and a number.
 * The static constructor registers a factory that wraps a given dictionary, and every instance
 * links itself to its dictionary through cyty. Source and AsDictionary both return that same
 * dictionary.
 */
using System;

namespace GemBox.Document
{
	internal sealed class PdfObjectEntry : CidSystemInfoBase
	{
		#region Fields (3) 

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal static readonly Utf8Sequence TypeName = Utf8Sequence.Intern(ResourceStrings.GetString(-1864735325));
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor
			nameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864735320), PdfObjectType2.Name, 116, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor numberKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864735354), PdfObjectType2.Number, 116, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		#endregion Fields 

		#region Constructors (3) 

		/// <summary>
		/// Runs once, before the type is first used, so the factory is registered before any
		/// instance exists.
		/// </summary>
		static PdfObjectEntry()
		{
			DataSource2.bnmd(TypeFactory.axri<PdfObjectEntry>(new Func<PdfDictionary, PdfObjectEntry>(dictionary => new PdfObjectEntry(dictionary))));
		}

		/// <summary>
		/// Links both ways: the entry keeps the dictionary, and the dictionary's cyty points back
		/// to this entry.
		/// </summary>
		private PdfObjectEntry(PdfDictionary graph)
		{
			this.bind = graph;
			this.bind.cyty = this;
		}


		/// <summary>
		/// Starts from a new dictionary and sets both entries at once.
		/// </summary>
		public PdfObjectEntry(PdfVersion minimumVersionWhileAdding, int order)
			: this(PdfDictionary.Create(2))
		{
			this.SetName(minimumVersionWhileAdding);
			this.SetNumber(order);
		}
		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Gets the source.
		/// </summary>
		/// <value>The source.</value>
		internal override DataSource2 Source
		{
			get { return this.bind; }
		}

		#endregion Properties 

		[System.Runtime.CompilerServices.SpecialName]
		internal override PdfDictionary AsDictionary()
		{
			return this.bind;
		}

		#region Methods (2) 

		// Public Methods (2) 

		public void SetName(PdfVersion value)
		{
			this.bind.SetInheritableValue(nameKey, EnumConverter.aqzf<PdfVersion>(value));
		}

		public void SetNumber(int value)
		{
			this.bind.SetInheritableValue(numberKey, CachedNumber.FromInt32(value));
		}

		#endregion Methods 
	}
}
