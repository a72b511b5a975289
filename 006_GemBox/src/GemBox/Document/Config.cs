/*
 * Holds a set of optional formatting values, a line spacing, a keep-together flag and a list of
 * CompositeKey entries, each read and replaced through a getter and setter pair. Clone builds a
 * separate Config through the private copy constructor, which copies every value and refills a new
 * list with the source's entries.
 */
using IList = System.Collections.Generic.IList<GemBox.Document.CompositeKey>;
using List = System.Collections.Generic.List<GemBox.Document.CompositeKey>;

namespace GemBox.Document
{
	internal sealed class Config : IChainable
	{
		#region Constructors (2) 

		public Config()
		{
		}

		/// <summary>
		/// Values pass through the getters and setters, so a nullable left unset in other stays
		/// unset here.
		/// </summary>
		private Config(Config other)
		{
			// This repeats the field defaults. SetAlignment below replaces alignment with other's
			// value, which may be null.
			this.alignment = new InterlaceMode?(default(InterlaceMode));
			this.runs = new List();

			this.SetFontFamily(other.GetFontFamily());
			this.SetFontStyle(other.GetFontStyle());
			this.SetLineSpacing(other.GetLineSpacing());
			this.SetAlignment(other.GetAlignment());
			this.SetKeepTogether(other.GetKeepTogether());
			this.SetIndentation(other.GetIndentation());
			this.SetTextEffect(other.GetTextEffect());
			this.SetBorder(other.GetBorder());
			this.SetShading(other.GetShading());

			// Entries are added one by one to this instance's own list, so adding or removing runs
			// on the clone leaves other's list unchanged. The entries themselves are added as they
			// are, not cloned.
			for (int i = 0; i < other.GetRuns().Count; i++)
				this.GetRuns().Add(other.GetRuns()[i]);
		}

		#endregion Constructors 

		#region Methods (19) 

		// Public Methods (19) 

		public System.Nullable<BitDepth4> GetFontFamily()
		{
			return this.fontFamily;
		}

		public void SetFontFamily(System.Nullable<BitDepth4> value)
		{
			this.fontFamily = value;
		}

		public System.Nullable<PngColorType> GetFontStyle()
		{
			return this.fontStyle;
		}

		public void SetFontStyle(System.Nullable<PngColorType> value)
		{
			this.fontStyle = value;
		}

		public System.Nullable<InterlaceMode> GetAlignment()
		{
			return this.alignment;
		}

		public void SetAlignment(System.Nullable<InterlaceMode> value)
		{
			this.alignment = value;
		}

		public float GetLineSpacing()
		{
			return this.lineSpacing;
		}

		public void SetLineSpacing(float value)
		{
			this.lineSpacing = value;
		}

		public System.Nullable<NormalizedVector4SourceJ> GetBorder()
		{
			return this.border;
		}

		public void SetBorder(System.Nullable<NormalizedVector4SourceJ> value)
		{
			this.border = value;
		}

		public System.Nullable<NormalizedVector4SourceK> GetShading()
		{
			return this.shading;
		}

		public void SetShading(System.Nullable<NormalizedVector4SourceK> value)
		{
			this.shading = value;
		}

		public System.Nullable<NormalizedVector4SourceF> GetIndentation()
		{
			return this.indentation;
		}

		public void SetIndentation(System.Nullable<NormalizedVector4SourceF> value)
		{
			this.indentation = value;
		}

		public System.Nullable<NormalizedVector4SourceG> GetTextEffect()
		{
			return this.textEffect;
		}

		public void SetTextEffect(System.Nullable<NormalizedVector4SourceG> value)
		{
			this.textEffect = value;
		}

		public bool GetKeepTogether()
		{
			return this.keepTogether;
		}

		public void SetKeepTogether(bool value)
		{
			this.keepTogether = value;
		}

		public IList GetRuns()
		{
			return this.runs;
		}

		/// <summary>
		/// Stores the reference passed in without copying its entries.
		/// </summary>
		public void SetRuns(IList value)
		{
			this.runs = value;
		}

		public IChainable Clone()
		{
			return new Config(this);
		}

		#endregion Methods 

		#region Fields (10) 

		// Private Fields (10) 

		private System.Nullable<BitDepth4> fontFamily;
		private System.Nullable<PngColorType> fontStyle;
		/// <summary>
		/// Unlike the other nullables, alignment starts with a value, default(InterlaceMode), so
		/// GetAlignment on a new Config is not null.
		/// </summary>
		private System.Nullable<InterlaceMode> alignment = new InterlaceMode?(default(InterlaceMode));
		private float lineSpacing;
		private System.Nullable<NormalizedVector4SourceJ> border;
		private System.Nullable<NormalizedVector4SourceK> shading;
		private System.Nullable<NormalizedVector4SourceF> indentation;
		private System.Nullable<NormalizedVector4SourceG> textEffect;
		private bool keepTogether;
		/// <summary>
		/// Each instance starts with its own empty list.
		/// </summary>
		private IList runs = new List();
		#endregion Fields 
	}
}
