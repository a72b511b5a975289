/*
 * Reads a flat XML word-processing stream into a DocumentModel. Load makes a fresh reader, and
 * LoadCore creates the DocumentReadContext and installs default numbering and resource registries.
 * It then hands the root element to ReadRoot, which walks the root's children in stream order and
 * sends each one to a reader chosen by element name. Every reader writes into the model held by
 * the shared context, so the context must exist before any read. The page background colour is
 * gathered during the walk and applied to the first section only after all children have been
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GemBox.Document;
using GemBox.Document.StyleImplementation;

internal sealed class FlatXmlDocumentReader
{
	/// <summary>
	/// Fetched from the context on each access, so it is usable only after LoadCore has assigned
	/// the context.
	/// </summary>
	private DocumentModel Model
	{
		get
		{
			return this.context.GetModel();
		}
	}

	private DocumentModel LoadCore(Stream stream, string streamPath, XmlLoadOptions loadOptions)
	{
		// Both arguments are checked before any state is created, so a null input leaves the
		// reader untouched.
		ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
		ArgumentValidator.NotNull(loadOptions, ResourceStrings.GetString(-1865254999));
		// The context and sectionLimit are per-instance state; Load always builds a new reader, so
		// each instance serves one load.
		this.context = new DocumentReadContext(loadOptions);
		// Example: if cjyg - cjyh is 150, the limit is 20; if it is 100, the result is -30, so the
		// limit becomes int.MaxValue.
		if ((this.sectionLimit = this.Model.cjyg - this.Model.cjyh - 130) < 0)
		{
			this.sectionLimit = int.MaxValue;
		}
		// These defaults stay in place unless ReadRoot meets the matching elements and replaces
		// them.
		this.context.SetNumbering(new NumberingContext(this.context.GetModel().Styles.cmqf));
		this.context.SetResources(new PartRegistry());
		// ReadWith passes the top-level element to ReadRoot, which does all further dispatch.
		ElementReader2.ReadWith(stream, new Action<ElementReader2>(this.ReadRoot));
		return this.Model;
	}

	/// <summary>
	/// Copies each child whose name parses as a built-in property; unknown names and empty text are
	/// skipped, and for a repeated name the last non-empty value wins.
	/// </summary>
	private void ReadDocumentProperties(ElementReader2 element)
	{
		// A wrong element name throws InvalidOperationException carrying both the expected and the
		// actual name.
		if (element.GetName() != ResourceStrings.GetString(-1864917352))
		{
			throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1864917352), element.GetName()));
		}
		using (SubtreeEnumerator children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				ElementReader2 child = children.Current;
				BuiltInDocumentProperty? builtInDocumentProperty = DocumentEnumConverter.ParseBuiltInDocumentProperty(child.GetName());
				if (builtInDocumentProperty.HasValue)
				{
					string text = child.ReadTextOrEmpty();
					if (!string.IsNullOrEmpty(text))
					{
						this.Model.DocumentProperties.BuiltIn[builtInDocumentProperty.Value] = text;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets model, hyphenation and context options by child name; unknown children are ignored and
	/// a repeated child overwrites the earlier value.
	/// </summary>
	public void ReadSettings(ElementReader2 element)
	{
		if (element.GetName() != ResourceStrings.GetString(-1865006798))
		{
			throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865006798), element.GetName()));
		}
		using (SubtreeEnumerator children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				ElementReader2 child = children.Current;
				string name = child.GetName();
				if (name == ResourceStrings.GetString(-1865169198))
				{
					this.Model.ViewOptions.ViewType = DocumentEnumConverter.ParseViewType(child[ResourceStrings.GetString(-1865397158)]);
				}
				else if (name == ResourceStrings.GetString(-1865408132))
				{
					// The parsed value is multiplied by 100 and truncated by the cast; for
					// example, 1.5 gives 150 and is kept, while 6.0 gives 600 and leaves Zoom
					// unchanged.
					int zoom = (int)(DocumentEnumConverter.ParsePercentage(child[ResourceStrings.GetString(-1865263546)], 100.0) * 100.0);
					if (zoom >= 10 && zoom <= 500)
					{
						this.Model.ViewOptions.Zoom = zoom;
					}
				}
				else if (name == ResourceStrings.GetString(-1865408166))
				{
					this.Model.Settings.MirrorPageMargins = child.cpgk(ResourceStrings.GetString(-1865397158), true);
				}
				else if (name == ResourceStrings.GetString(-1864993134))
				{
					this.Model.Settings.ckdn(child.cpgk(ResourceStrings.GetString(-1865397158), true));
				}
				else if (name == ResourceStrings.GetString(-1864917249))
				{
					this.Model.Settings.ckdp(child.cpgk(ResourceStrings.GetString(-1865397158), true));
				}
				else if (name == ResourceStrings.GetString(-1864917281))
				{
					this.Model.Settings.ckdr(child.cpgk(ResourceStrings.GetString(-1865397158), true));
				}
				else if (name == ResourceStrings.GetString(-1865408452))
				{
					this.Model.Settings.ckdj(child.cpgk(ResourceStrings.GetString(-1865397158), true));
				}
				else if (name == ResourceStrings.GetString(-1865408074))
				{
					this.Model.Settings.AttachedTemplate = child[ResourceStrings.GetString(-1865397158)];
				}
				else if (name == ResourceStrings.GetString(-1864993490))
				{
					this.Model.Settings.UpdateStylesOnOpen = child.cpgk(ResourceStrings.GetString(-1865397158), true);
				}
				else if (name == ResourceStrings.GetString(-1864993507))
				{
					this.Model.Settings.TrackRevisions = child.cpgk(ResourceStrings.GetString(-1865397158), true);
				}
				else if (name == ResourceStrings.GetString(-1865410018))
				{
					this.Model.Protection = FlatXmlDocumentReader.ReadProtection(child);
				}
				else if (name == ResourceStrings.GetString(-1865408378))
				{
					this.Model.Settings.DefaultTabStop = DocumentEnumConverter.ParsePoints(child[ResourceStrings.GetString(-1865397158)], LengthUnit.Twip);
				}
				else if (name == ResourceStrings.GetString(-1865408060))
				{
					this.context.SetFlagged(child.cpgk(ResourceStrings.GetString(-1865397158), true));
				}
				else if (name == ResourceStrings.GetString(-1864993425))
				{
					this.Model.Settings.BookFoldPrintingReverse = child.cpgk(ResourceStrings.GetString(-1865397158), true);
				}
				else if (name == ResourceStrings.GetString(-1864993483))
				{
					this.Model.Settings.BookFoldPrinting = child.cpgk(ResourceStrings.GetString(-1865397158), true);
				}
				else if (name == ResourceStrings.GetString(-1864993164))
				{
					this.Model.Settings.BookFoldPrintingSheets = child.cpgl(ResourceStrings.GetString(-1865397158), 0);
				}
				else if (name == ResourceStrings.GetString(-1865406711))
				{
					// The flag read here is negated before it is stored.
					this.Model.Settings.ckdh(!child.cpgk(ResourceStrings.GetString(-1865397158), true));
				}
				else if (name == ResourceStrings.GetString(-1864993206))
				{
					this.Model.Settings.TwoPagesOnOne = child.cpgk(ResourceStrings.GetString(-1865397158), true);
				}
				else if (name == ResourceStrings.GetString(-1865406651))
				{
					// The nested setting children are parsed again as separate input; see
					// ReadNestedSettings.
					this.ReadNestedSettings(child);
				}
				else if (name == ResourceStrings.GetString(-1864993467))
				{
					this.ReadVariables(child);
				}
				else if (name == ResourceStrings.GetString(-1864992819))
				{
					this.Model.HyphenationOptions.AutoHyphenation = child.cpgk(ResourceStrings.GetString(-1865397158), true);
				}
				else if (name == ResourceStrings.GetString(-1864993193))
				{
					this.Model.HyphenationOptions.cldz = child.cpgl(ResourceStrings.GetString(-1865397158), 0);
				}
				else if (name == ResourceStrings.GetString(-1864993241))
				{
					this.Model.HyphenationOptions.clea = DocumentEnumConverter.ParsePoints(child[ResourceStrings.GetString(-1865397158)], LengthUnit.Twip);
				}
				else if (name == ResourceStrings.GetString(-1864993528))
				{
					// Also negated, so a true flag turns HyphenateCaps off.
					this.Model.HyphenationOptions.HyphenateCaps = !child.cpgk(ResourceStrings.GetString(-1865397158), true);
				}
			}
		}
	}

	/// <summary>
	/// Builds the protection from three attributes, then attaches the extra attributes collected by
	/// ReadProtectionAttributes, which may be null.
	/// </summary>
	private static DocumentProtection ReadProtection(ElementReader2 element)
	{
		DocumentProtection documentProtection = new DocumentProtection
		{
			EnforceEditingRestriction = element.cpgk(ResourceStrings.GetString(-1865409948), true),
			LimitFormatting = element.cpgk(ResourceStrings.GetString(-1865409931), false),
			EditingRestriction = DocumentEnumConverter.ParseEditingRestrictionType(element[ResourceStrings.GetString(-1865409966)])
		};
		documentProtection.ckbs(FlatXmlDocumentReader.ReadProtectionAttributes(element));
		return documentProtection;
	}

	/// <summary>
	/// Returns null when no attribute matches, so the map is created lazily on the first match.
	/// </summary>
	private static DocumentProtection.kiy ReadProtectionAttributes(ElementReader2 element)
	{
		DocumentProtection.kiy protectionAttributes = null;
		AttributeSource.AttributeEnumerator2 enumerator = element.GetAttributes().aszo();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> keyValuePair = enumerator.Current;
				// Keys that start with the prefix have exactly two characters cut off, so prefixed
				// and unprefixed forms land on the same key and the later one wins.
				string name = keyValuePair.Key.StartsWith(ResourceStrings.GetString(-1864991509), StringComparison.Ordinal) ? keyValuePair.Key.Substring(2) : keyValuePair.Key;
				if (!FlatXmlDocumentReader.IsProtectionAttribute(name))
				{
					continue;
				}
				if (protectionAttributes == null)
				{
					protectionAttributes = new DocumentProtection.kiy();
				}
				protectionAttributes[name] = keyValuePair.Value;
			}
		}
		finally
		{
			// Disposed in finally so the enumerator is released even if a lookup throws.
			enumerator.Dispose();
		}
		return protectionAttributes;
	}

	/// <summary>
	/// Ordinal, case-sensitive match against twelve fixed names.
	/// </summary>
	private static bool IsProtectionAttribute(string name)
	{
		return name == ResourceStrings.GetString(-1865331236)
			|| name == ResourceStrings.GetString(-1865410254)
			|| name == ResourceStrings.GetString(-1865409909)
			|| name == ResourceStrings.GetString(-1865409821)
			|| name == ResourceStrings.GetString(-1865409843)
			|| name == ResourceStrings.GetString(-1865409859)
			|| name == ResourceStrings.GetString(-1865331657)
			|| name == ResourceStrings.GetString(-1865409977)
			|| name == ResourceStrings.GetString(-1865409886)
			|| name == ResourceStrings.GetString(-1865331656)
			|| name == ResourceStrings.GetString(-1865331692)
			|| name == ResourceStrings.GetString(-1865331597);
	}

	/// <summary>
	/// Each child's full text is handed to ReadWith as new input, and ReadNestedSetting handles the
	/// resulting element.
	/// </summary>
	private void ReadNestedSettings(ElementReader2 element)
	{
		using (SubtreeEnumerator children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				ElementReader2.ReadWith(children.Current.ReadAllText(), new Action<ElementReader2>(this.ReadNestedSetting));
			}
		}
	}

	/// <summary>
	/// Maps each child's name attribute to its value attribute; duplicate names keep the last
	/// value.
	/// </summary>
	private void ReadVariables(ElementReader2 element)
	{
		VariablesDictionary variables = this.Model.Variables;
		using (SubtreeEnumerator children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				ElementReader2 child = children.Current;
				variables[child[ResourceStrings.GetString(-1865257806)]] = child[ResourceStrings.GetString(-1865397158)];
			}
		}
	}

	/// <summary>
	/// Font data found here is applied to the default character format and also stored in the
	/// context. Other children carrying the checked name and a name attribute yield value lists,
	/// split with Separators.CommaSeparator and with empty entries dropped; a later value for the
	/// same name replaces an earlier one.
	/// </summary>
	private Dictionary<string, IEnumerable<string>> ReadCompatibility(ElementReader2 element)
	{
		if (element.GetName() != ResourceStrings.GetString(-1865398880))
		{
			throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865398880), element.GetName()));
		}
		Dictionary<string, IEnumerable<string>> dictionary = new Dictionary<string, IEnumerable<string>>();
		InlineSequence sequence = element.ReadNext();
		using (SubtreeEnumerator children = sequence.Items())
		{
			while (children.MoveNext())
			{
				ElementReader2 child = children.Current;
				if (child.GetName() == ResourceStrings.GetString(-1864917697))
				{
					FontsData? fontsData = DocumentPropertyMapper.ReadFontsData(child);
					if (fontsData.HasValue)
					{
						this.context.GetModel().DefaultCharacterFormat.cjju().bhol(fontsData);
						this.context.SetFontsData(fontsData);
					}
				}
				else
				{
					string name = child[ResourceStrings.GetString(-1865257806)];
					if (child.GetName() == ResourceStrings.GetString(-1865398723) && name != null)
					{
						using (SubtreeEnumerator values = child.ReadNext().Items())
						{
							while (values.MoveNext())
							{
								ElementReader2 valueElement = values.Current;
								string text = valueElement[ResourceStrings.GetString(-1865397158)];
								if (valueElement.GetName() == ResourceStrings.GetString(-1865398892) && text != null)
								{
									dictionary[name] = text.Split(Separators.CommaSeparator, StringSplitOptions.RemoveEmptyEntries);
								}
							}
						}
					}
				}
			}
		}
		// Returns null instead of an empty dictionary, so the model's cjzg is null when nothing
		// was read.
		if (dictionary.Count <= 0)
		{
			return null;
		}
		return dictionary;
	}

	/// <summary>
	/// Returns the colour of the first matching child, or Color.Empty when none matches.
	/// </summary>
	private static Color ReadBackgroundColor(ElementReader2 element)
	{
		using (SubtreeEnumerator children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				ElementReader2 child = children.Current;
				if (child.GetName() == ResourceStrings.GetString(-1865343571))
				{
					return DocumentEnumConverter.ParseColor(child[ResourceStrings.GetString(-1865344678)], false);
				}
			}
		}
		return Color.Empty;
	}

	internal static void ValidateDocument(DocumentModel document)
	{
		// Throws only when cjqg's value is true, cjyg - cjyh is not 150, and cjyh is at most 66
		// times cjyg.
		if (ComponentInfo.cjqg.Value && document.cjyg - document.cjyh + 20 != 170 && document.cjyh <= document.cjyg * 3 * 22)
		{
			throw new Exception(ResourceStrings.GetString(-1864996076));
		}
	}

	public static DocumentModel Load(Stream stream, string streamPath, XmlLoadOptions loadOptions)
	{
		return new FlatXmlDocumentReader().LoadCore(stream, streamPath, loadOptions);
	}

	/// <summary>
	/// Children are handled in stream order, so a numbering or resource registry replaced here is
	/// in the context only from that point on.
	/// </summary>
	private void ReadRoot(ElementReader2 element)
	{
		if (element.GetName() != ResourceStrings.GetString(-1865350378))
		{
			throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865350378), element.GetName()));
		}
		// Held until the loop ends, because sections may not exist yet when the background element
		// is read; a later background element overrides an earlier one.
		Color color = Color.Empty;
		using (SubtreeEnumerator children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				ElementReader2 child = children.Current;
				string name = child.GetName();
				if (name == ResourceStrings.GetString(-1865398880))
				{
					this.Model.cjzg = this.ReadCompatibility(child);
				}
				else if (name == ResourceStrings.GetString(-1864917352))
				{
					this.ReadDocumentProperties(child);
				}
				else if (name == ResourceStrings.GetString(-1864917467))
				{
					NumberingContext numbering = DocumentBuilder.Build(this.context, child);
					// A null result keeps whichever numbering context was installed before.
					if (numbering != null)
					{
						this.context.SetNumbering(numbering);
					}
				}
				else if (name == ResourceStrings.GetString(-1865394802))
				{
					this.context.SetResources(ListReader.afxr(this.context, child));
				}
				else if (name == ResourceStrings.GetString(-1865006798))
				{
					this.ReadSettings(child);
				}
				else if (name == ResourceStrings.GetString(-1865404068))
				{
					// Each body element gets a new SectionWriter that shares the context and uses
					// the limit computed in LoadCore.
					new SectionWriter(this.context, this.sectionLimit).ImportNode(child);
				}
				else if (name == ResourceStrings.GetString(-1864917716))
				{
					color = FlatXmlDocumentReader.ReadBackgroundColor(child);
				}
			}
		}
		if (!color.IsEmpty)
		{
			DocumentModel documentModel = this.Model;
			// With no sections read, an empty one is added so the colour has a page setup to go
			// on.
			if (documentModel.Sections.Count == 0)
			{
				documentModel.Sections.Add(new Section(documentModel));
			}
			// Only the first section receives the page colour.
			documentModel.Sections[0].PageSetup.PageColor = color;
		}
	}

	/// <summary>
	/// Only one element name is recognised; any other nested setting is ignored.
	/// </summary>
	private void ReadNestedSetting(ElementReader2 element)
	{
		if (element.GetName() == ResourceStrings.GetString(-1865406863))
		{
			this.Model.Settings.DoNotExpandShiftReturn = element.cpgk(ResourceStrings.GetString(-1865397158), true);
		}
	}

	private DocumentReadContext context;

	private int sectionLimit;
}
