internal  sealed  partial  class  ListStyleProvider  {
 
		/// <summary>
		/// Created on first use by GetBaseListStyle and then shared as the base of all three
		/// built-in outline templates, so a single attached list style backs them.
		/// </summary>
		private GemBox.Document.ListStyle  baseListStyle;

		/// <summary>
		/// Each of the three template caches starts null and is filled once by its getter, which
		/// then returns the same instance every time, so a change a caller makes to a returned
		/// template is seen by every later caller.
		/// </summary>
		private ListStyleOverrides  defaultOutlineTemplate;

		private ListStyleOverrides  headingOutlineTemplate;

		private ListStyleOverrides  decimalOutlineTemplate;

		/// <summary>
		/// Maps a list template name to overrides built from the document's own list style; filled
		/// once by GetDocumentTemplates.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, ListStyleOverrides> documentTemplates;

		/// <summary>
		/// Construction only stores the document; its styles are read and the base list style is
		/// attached later, on the first template request.
		/// </summary>
		internal  ListStyleProvider(GemBox.Document.DocumentModel  document) {
			this.document = document;
		}


		/// <summary>
		/// Pairs a number style with a level's text entry; every level of the built-in templates is
		/// built through this helper.
		/// </summary>
		private static ListLevelStyle CreateLevelStyle(GemBox.Document.NumberStyle numberStyle, string text) {
			ListLevelStyle levelStyle = new ListLevelStyle();
			levelStyle.SetNumberStyle(numberStyle);
			levelStyle.SetText(text);
			return levelStyle;
		}


		private GemBox.Document.ListStyle GetBaseListStyle() {

			// The null check makes the style get created and attached to the document once, so
			// repeated template requests don't attach more styles.
			if (baseListStyle == null) {
				baseListStyle = new GemBox.Document.ListStyle(GemBox.Document.ListTemplateType.None);
				baseListStyle.AttachToDocument(document, false, false);
			}

			return baseListStyle;
		}


		private ListStyleOverrides GetDefaultOutlineTemplate() {

			if (defaultOutlineTemplate == null) {
				ListStyleOverrides template = new ListStyleOverrides(GetBaseListStyle());

				// The nine levels, 0 through 8, cycle Decimal, LowerLetter, LowerRoman three
				// times: levels 0, 3 and 6 are Decimal, levels 1, 4 and 7 are LowerLetter, and
				// levels 2, 5 and 8 are LowerRoman, each with its own text entry.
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

				// Levels run UpperRoman, UpperLetter, Decimal, LowerLetter, then Decimal,
				// LowerLetter, LowerRoman, LowerLetter, LowerRoman; levels 4 and 5 reuse the same
				// text entries as levels 4 and 5 of the default template.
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

				// Every level is Decimal and only the text entry differs per level; level 0 shares
				// its entry with level 0 of the heading template.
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

			// The map is built once, so list styles added to the document after the first call
			// never appear in it.
			if (documentTemplates == null) {
				documentTemplates = new System.Collections.Generic.Dictionary<string, ListStyleOverrides>();

				// Styles are scanned in collection order, so when two list styles report the same
				// template name the first is kept and later ones are ignored; styles with a null
				// template name are skipped.
				foreach (GemBox.Document.Style  style in  document.Styles) {
					if (style. StyleType == GemBox.Document.StyleType.List) {
						// The cast holds because the StyleType check above admits only list
						// styles.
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

			// Null is handled here before the comparisons and the dictionary lookup, since
			// TryGetValue would throw ArgumentNullException on a null key.
			if (name == null)
				return null;

			// Built-in names are compared first, with ordinal case-sensitive string equality, so a
			// document list style whose template name equals one of them is never returned by this
			// method.
			if (name == ResourceStrings.GetString(-1865350945))
				return GetDefaultOutlineTemplate();
			if (name == ResourceStrings.GetString(-1865350965))
				return GetHeadingOutlineTemplate();
			if (name == ResourceStrings.GetString(-1865349338))
				return GetDecimalOutlineTemplate();

			ListStyleOverrides template;

			// Falls back to the document's own list templates; an unknown name yields null rather
			// than an exception.
			return GetDocumentTemplates().TryGetValue(name, out template)
				? template
				: null;
		}
	}
/// <summary>
/// Orders visitor items by their keys, using CompareTo on the key type.
/// </summary>
internal  sealed  class  KeyComparer  :  System.Collections.Generic.IComparer<IVisitorItem>  {
 
		public  KeyComparer() {
		}

		public int Compare(IVisitorItem x, IVisitorItem y) {
			// Both items are dereferenced, so neither may be null; the sign of the result follows
			// CompareTo, e.g. negative when x's key sorts before y's.
			return x. GetKey ().CompareTo(y. GetKey ());
		}
	}
/// <summary>
/// Handles a single numeric operand: Write emits that operand's value, and Lookup asks
/// OperandFactory for an operand of the Number object type.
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
			// Only the first operand is read, and it must be a NumericObject or the cast throws
			// InvalidCastException.
			writer.WriteValue(((NumericObject)operands[ 0]).GetValue());
		}

		public  Operand2 Lookup (OperandList  operands) {
			return OperandFactory.Create (this , operands, PdfObjectType.Number );
		}
	}
