internal  sealed  partial  class  ListStyleProvider  {
 
		private GemBox.Document.ListStyle  baseListStyle;

		private ListStyleOverrides  defaultOutlineTemplate;

		private ListStyleOverrides  headingOutlineTemplate;

		private ListStyleOverrides  decimalOutlineTemplate;

		private System.Collections.Generic.Dictionary<string, ListStyleOverrides> documentTemplates;

		internal  ListStyleProvider(GemBox.Document.DocumentModel  document) {
			this.document = document;
		}


		private static ListLevelStyle CreateLevelStyle(GemBox.Document.NumberStyle numberStyle, string text) {
			ListLevelStyle levelStyle = new ListLevelStyle();
			levelStyle.SetNumberStyle(numberStyle);
			levelStyle.SetText(text);
			return levelStyle;
		}


		/// <summary>
		/// Shared, lazily created base for all three built-in templates. It is attached to the
		/// document once, and its reference is kept so later calls reuse the same style.
		/// </summary>
		private GemBox.Document.ListStyle GetBaseListStyle() {

			if (baseListStyle == null) {
				baseListStyle = new GemBox.Document.ListStyle(GemBox.Document.ListTemplateType.None);
				baseListStyle.AttachToDocument(document, false, false);
			}

			return baseListStyle;
		}


		/// <summary>
		/// Built on first use and cached, so every caller receives the same instance. Changes made
		/// by one caller are seen by all callers.
		/// </summary>
		private ListStyleOverrides GetDefaultOutlineTemplate() {

			if (defaultOutlineTemplate == null) {
				ListStyleOverrides template = new ListStyleOverrides(GetBaseListStyle());

				// Levels 0 to 8 cycle decimal, lower letter and lower roman, three times over.
				template.Levels[ 0] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865350735))};
				template.Levels[ 1] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerLetter, ResourceStrings.GetString(-1865350745))};
				template.Levels[ 2] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerRoman, ResourceStrings.GetString(-1865350739))};

				template.Levels[ 3] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865350765))};
				template.Levels[ 4] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerLetter, ResourceStrings.GetString(-1865350760))};
				template.Levels[ 5] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerRoman, ResourceStrings.GetString(-1865350771))};

				template.Levels[ 6] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865350670))};
				template.Levels[ 7] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerLetter, ResourceStrings.GetString(-1865350664))};
				template.Levels[ 8] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerRoman, ResourceStrings.GetString(-1865350674))};

				defaultOutlineTemplate = template;
			}

			return defaultOutlineTemplate;
		}


		private ListStyleOverrides GetHeadingOutlineTemplate() {

			if (headingOutlineTemplate == null) {
				ListStyleOverrides template = new ListStyleOverrides(GetBaseListStyle());

				// Upper roman, upper letter and decimal for the top levels, then letter and roman
				// styles below.
				template.Levels[ 0] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.UpperRoman, ResourceStrings.GetString(-1865350700))};
				template.Levels[ 1] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.UpperLetter, ResourceStrings.GetString(-1865350694))};
				template.Levels[ 2] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865350720))};
				template.Levels[ 3] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerLetter, ResourceStrings.GetString(-1865351114))};
				template.Levels[ 4] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865350760))};

				template.Levels[ 5] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerLetter, ResourceStrings.GetString(-1865350771))};
				template.Levels[ 6] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerRoman, ResourceStrings.GetString(-1865351108))};

				template.Levels[ 7] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerLetter, ResourceStrings.GetString(-1865351135))};
				template.Levels[ 8] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.LowerRoman, ResourceStrings.GetString(-1865351146))};

				headingOutlineTemplate = template;
			}
			return headingOutlineTemplate;
		}


		private ListStyleOverrides GetDecimalOutlineTemplate() {

			if (decimalOutlineTemplate == null) {
				ListStyleOverrides template = new ListStyleOverrides(GetBaseListStyle());

				// Every level uses decimal numbering; only the level text differs from level to
				// level.
				template.Levels[ 0] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865350700))};
				template.Levels[ 1] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865351141))};
				template.Levels[ 2] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865351154))};

				template.Levels[ 3] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865351042))};
				template.Levels[ 4] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865351061))};

				template.Levels[ 5] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865351099))};

				template.Levels[ 6] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865350980))};

				template.Levels[ 7] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865351024))};

				template.Levels[ 8] = new ListLevelOverride {LevelStyle = CreateLevelStyle(GemBox.Document.NumberStyle.Decimal, ResourceStrings.GetString(-1865350927))};


				decimalOutlineTemplate = template;
			}
			return decimalOutlineTemplate;
		}


		private System.Collections.Generic.Dictionary<string, ListStyleOverrides> GetDocumentTemplates() {

			if (documentTemplates == null) {
				documentTemplates = new System.Collections.Generic.Dictionary<string, ListStyleOverrides>();

				// Only the first list style with a given template name is kept; later duplicates
				// are skipped, and styles with no template name are ignored. The dictionary is
				// built once, so styles added to the document afterwards are not seen.
				foreach (GemBox.Document.Style  style in  document.Styles) {
					if (style. StyleType == GemBox.Document.StyleType.List) {
						GemBox.Document.ListStyle  listStyle = (GemBox.Document.ListStyle) style;
						
						string  templateName = listStyle.GetListTemplateName();

						if (templateName != null && !documentTemplates.ContainsKey(templateName))
							documentTemplates.Add(templateName, new ListStyleOverrides(listStyle));
					}
				}
			}

			return documentTemplates;
		}


		public  ListStyleOverrides GetOutlineTemplate() {
			return GetDefaultOutlineTemplate();
		}

		public  ListStyleOverrides GetTemplateByName(string name) {

			// A null name has no template, so null is returned instead of looking it up.
			if (name == null)
				return null;

			// The three built-in names are tested before the document's own templates, so a
			// document list template with one of these names is never returned.
			if (name == ResourceStrings.GetString(-1865350945))
				return GetDefaultOutlineTemplate();
			if (name == ResourceStrings.GetString(-1865350965))
				return GetHeadingOutlineTemplate();
			if (name == ResourceStrings.GetString(-1865349338))
				return GetDecimalOutlineTemplate();

			ListStyleOverrides template;

			return GetDocumentTemplates().TryGetValue(name, out template)
				? template
				: null;
		}
	}
internal  sealed  class  ListFormatOptions  {
 
		private string displayName;

		private bool isEnabled = false;

		private bool isVisible = false;

		private bool isLocked = false;


		private string prefixText = ResourceStrings.GetString(-1865009840);
		private string suffixText = ResourceStrings.GetString(-1865009850);
		private string fontName = ResourceStrings.GetString(-1865009840);
		private string fontColor = ResourceStrings.GetString(-1865009840);
		private string alignment = ResourceStrings.GetString(-1865009840);


		public ListFormatOptions() {
		}


		public string GetPrefixText() {
			return prefixText;
		}

		public void SetPrefixText(string value) {
			prefixText = value;
		}

		public string DisplayName {
			get { return displayName; }
			set { displayName = value; }
		}

		public string GetSuffixText() {
			return suffixText;
		}
		public void SetSuffixText(string value) {
			suffixText = value;
		}
		public bool GetIsEnabled() {
			return isEnabled;
		}
		public void SetIsEnabled(bool value) {
			isEnabled = value;
		}
		public bool GetIsVisible() {
			return isVisible;
		}
		public void SetIsVisible(bool value) {
			isVisible = value;
		}
		public bool GetIsLocked() {
			return isLocked;
		}
		public void SetIsLocked(bool value) {
			isLocked = value;
		}
		public string GetFontName() {
			return fontName;
		}
		public void SetFontName(string value) {
			fontName = value;
		}
		public string GetFontColor() {
			return fontColor;
		}
		public void SetFontColor(string value) {
			fontColor = value;
		}
		public string GetAlignment() {
			return alignment;
		}
		public void SetAlignment(string value) {
			alignment = value;
		}

		/// <summary>
		/// Shallow copy. Every field is a string or a bool, so the copy shares no state that can
		/// change.
		/// </summary>
		internal  ListFormatOptions Clone() {
			return (ListFormatOptions) MemberwiseClone();
		}
	}
internal  sealed  class  KeyComparer  :  System.Collections.Generic.IComparer<IVisitorItem>  {
 
		public  KeyComparer() {
		}

		public int Compare(IVisitorItem x, IVisitorItem y) {
			// Throws if either item is null. The ordering follows the key type's own CompareTo.
			return x. GetKey ().CompareTo(y. GetKey ());
		}
	}
internal  sealed  class  NumberMath {
 
		public  NumberMath() {
		}

		public  static  int Log2Floor(int value) {
			// Zero and negative values have no logarithm and are rejected before the loop.
			if (value <= 0)
			{
				throw new System.ArgumentException(value.ToString() + ResourceStrings.GetString(-1865211753));
			} int  result;

			int remaining = value;
			result = -1;
			// Counts how many right shifts reach zero, less one. Example: 1 gives 0, 8 gives 3, 9
			// gives 3, so the result is the floor of the base-2 logarithm.
			while (remaining > 0)
			{
				remaining >>= 1;
				result++;
			}
			return result;
		}

		public  static  int LeastCommonMultiple(int first, int second) {
			if (first <= 0 || second <= 0)
			{
				throw new System.ArgumentException(ResourceStrings.GetString(-1865211749));
			} int  larger, smaller;

			if (first > second)
			{
				larger = first;
				smaller = second;
			}
			else
			{
				larger = second;
				smaller = first;
			}
			// Trying multiples of the larger value is enough: by larger * smaller the product is
			// divisible by smaller, so the loop returns by then. Example: 4 and 6 give larger 6,
			// i=1 leaves 6 % 4 = 2, i=2 gives 12 % 4 = 0, result 12. The product can overflow int
			// for large inputs.
			for (int i = 1; i <= smaller; i++)
			{
				if ((larger * i) % smaller == 0)
				{
					return i * larger;
				}
			}

			throw new System.InvalidOperationException(ResourceStrings.GetString(-1865210049) + first.ToString() + ResourceStrings.GetString(-1865160957) + second.ToString());
		}

		public  static  int LeastCommonMultiple(int[] values) {
			// Fewer than two values is an invalid operation rather than an argument error, and a
			// null array throws before this check.
			if (values.Length < 2)
			{
				throw new System.InvalidOperationException(ResourceStrings.GetString(-1865209993));
			} int  result = LeastCommonMultiple(values[values.Length - 1], values[values.Length - 2]);

			for (int i = values.Length - 3; i >= 0; i--)
			{
				if (values[i] <= 0)
				{
					throw new System.ArgumentException(ResourceStrings.GetString(-1865209930));
				}
				result = LeastCommonMultiple(result, values[i]);
			}
			return result;
		}

		public  static  int GreatestCommonDivisor(int first, int second) {
			// Zero is allowed here but rejected by LeastCommonMultiple; only negative values
			// throw.
			if (first < 0 || second < 0)
			{
				throw new System.ArgumentException(ResourceStrings.GetString(-1865209901));
			} int  larger, smaller;

			if (first > second)
			{
				larger = first;
				smaller = second;
			}
			else
			{
				larger = second;
				smaller = first;
			} if (smaller == 0)
			{
				return 0;
			}
			// Euclid's algorithm on the ordered pair. Example: 12 and 18 give 18 % 12 = 6, then 12
			// % 6 = 0, so the result is 6.
			for (int i = smaller; i != 0; )
			{
				int j = larger % i;

				larger = i;
				i = j;
			}
			return larger;
		}

		public  static  int GreatestCommonDivisor(int[] values) {
			if (values.Length < 2)
			{
				throw new System.InvalidOperationException(ResourceStrings.GetString(-1865209993));
			} int  result = GreatestCommonDivisor(values[values.Length - 1], values[values.Length - 2]);

			for (int i = values.Length - 3; i >= 0; i--)
			{
				if (values[i] < 0)
				{
					throw new System.ArgumentException(ResourceStrings.GetString(-1865209930));
				}
				result = GreatestCommonDivisor(result, values[i]);
			}
			return result;
		}
	}
/// <summary>
/// Content operator that writes a single numeric operand.
/// </summary>
internal  sealed  class  NumberFieldCodec  :  IElementStore  {
 

		public  NumberFieldCodec() {
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ColorSpace2 GetTemplate () {
			return ColorSpace2.Tz ;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ClippingKind GetRegistry() {
			return ClippingKind.TextState ;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int  GetVersion () {
			return 251;
		}

		public  void Write (OperandList  operands , ContentWriter2  writer)
		{
			// The first operand must be a NumericObject; any other type makes the cast throw.
			writer.WriteValue(((NumericObject)operands[ 0]).GetValue());
		}

		public  Operand2 Lookup (OperandList  operands) {
			return OperandFactory.Create (this , operands, PdfObjectType.Number );
		}
	}
