/*
 * Builds XML nodes on the inherited document and attaches them to parents supplied by the caller.
 * Nodes it creates use one fixed prefix and namespace URI, except where WriteAttribute is given
 * others. The element helpers share one pattern: create the node, add its attributes, optionally
 * remove the first existing child with the same qualified name, then append, so a replaced node
 * moves to the end of its parent. WriteBorder and WriteShading turn binary border and shading
 * descriptors into attributes, using the two name tables at the end to map numeric codes to
 * attribute values.
 */
using System.Linq;
using System.Xml;

internal class XmlAttributeWriterBase : XmlDocumentWriterBase
{
	/// <summary>
	/// Passes the writer to the base class; the document these helpers build on is inherited from
	/// there.
	/// </summary>
	public XmlAttributeWriterBase(XmlWriter writer) : base(writer) { }

	/// <summary>
	/// Writes the modifier's first argument, via its ToString, as an attribute called name on
	/// parent. Arguments must therefore hold at least one item.
	/// </summary>
	protected void AppendArgumentAttribute(XmlElement parent, External.Office.Doc.SinglePropertyModifier modifier, string name)
	{
		var attr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), name, ResourceStrings.GetString(-1865396802));
		attr.Value = modifier.Arguments[0].ToString();
		parent.Attributes.Append(attr);
	}

	/// <summary>
	/// Add a element with a value attribute to <paramref name="parent"/>.
	/// </summary>
	protected virtual void WriteElement(XmlElement parent, External.Office.Doc.SinglePropertyModifier modifier, string name, bool replace)
	{
		// Create element.
		var ele = document.CreateElement(ResourceStrings.GetString(-1865225572), name, ResourceStrings.GetString(-1865396802));

		// Add value attribute.
		if (modifier.Arguments[0] == 0)
		{
			// The value attribute is written only when the first argument equals 0, and then with
			// a fixed resource value; any other argument leaves the element with no attributes.
			var attr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
			attr.Value = ResourceStrings.GetString(-1865187501);
			ele.Attributes.Append(attr);
		}

		// Remove an existing element with the same name.
		if (replace)
			foreach (XmlElement child in parent.ChildNodes)
				if (child.Name == ele.Name)
				{
					// Only the first child with the same name is removed. The break also ends the
					// foreach before it would go on over the ChildNodes list it just changed. The
					// loop casts every child to XmlElement, so parent should hold element children
					// only.
					parent.RemoveChild(child);
					break;
				}

		// Append the element.
		parent.AppendChild(ele);
	}

	/// <summary>
	/// Shorthand that fills in the prefix and namespace URI used by the other helpers.
	/// </summary>
	protected void WriteAttribute(XmlElement parent, string name, string value)
		=> WriteAttribute(parent, ResourceStrings.GetString(-1865225572), name, value, ResourceStrings.GetString(-1865396802));
	/// <summary>
	/// XmlAttributeCollection.Append replaces an attribute of the same name that is already
	/// present, so calling this twice with one name leaves the later value.
	/// </summary>
	protected void WriteAttribute(XmlElement parent, string namespaceName, string name, string value, string namespaceUri)
	{
		var attr = document.CreateAttribute(namespaceName, name, namespaceUri);
		attr.Value = value;
		parent.Attributes.Append(attr);
	}

	/// <summary>
	/// Add a element with a value attribute to <paramref name="parent"/>.
	/// </summary>
	protected XmlElement AddElement(XmlElement parent, string name, string? value, bool replace)
	{
		// Create element.
		var ele = document.CreateElement(ResourceStrings.GetString(-1865225572), name, ResourceStrings.GetString(-1865396802));

		// Add value attribute.
		if (value is not null && value != "")
		{
			// Null and empty values both skip the attribute, so this helper cannot write an empty
			// value.
			var attr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
			attr.Value = value;
			ele.Attributes.Append(attr);
		}

		// Remove an existing element with the same name.
		if (replace)
			foreach (XmlElement child in parent.ChildNodes)
				if (child.Name == ele.Name)
				{
					// Same replacement rule as WriteElement: first match only, and element
					// children assumed.
					parent.RemoveChild(child);
					break;
				}

		// Append the element.
		parent.AppendChild(ele);
		// Returned so callers can add children or further attributes to the new element.
		return ele;
	}

	/// <summary>
	/// Writes an element that carries the caller's relationshipId plus a type attribute with a
	/// fixed resource value; replace works as in the other element helpers.
	/// </summary>
	protected void AppendKeyedElement(XmlElement parent, string name, string relationshipId, bool replace)
	{
		// Create element.
		var ele = document.CreateElement(ResourceStrings.GetString(-1865225572), name, ResourceStrings.GetString(-1865396802));

		// Add attributes.
		var idAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865396802));
		idAttr.Value = relationshipId;
		ele.Attributes.Append(idAttr);

		var typeAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865396802));
		typeAttr.Value = ResourceStrings.GetString(-1865404542);
		ele.Attributes.Append(typeAttr);

		// Remove an existing element with the same name.
		if (replace)
			foreach (XmlElement child in parent.ChildNodes)
				if (child.Name == ele.Name)
				{
					parent.RemoveChild(child);
					break;
				}

		// Append the element.
		parent.AppendChild(ele);
	}

	// Append including a unique constraint check.
	protected void AppendReplacingNode(XmlNode parent, XmlNode child)
	{
		// Works on XmlNode, so non-element children are compared by name instead of failing a
		// cast. If child is already under parent, it matches itself and simply moves to the end.
		foreach (XmlNode child2 in parent.ChildNodes)
			if (child2.Name == child.Name)
			{
				parent.RemoveChild(child2);
				break;
			}

		parent.AppendChild(child);
	}

	protected void WriteBorder(External.Office.Doc.BorderCode border, XmlNode ele)
	{
		// A nil border writes only the value attribute, with a fixed resource value, and returns.
		// Type, color, spacing, width and shadow are then not written, even if they are set.
		if (border.fNil)
		{
			var nilAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
			nilAttr.Value = ResourceStrings.GetString(-1865404536);
			ele.Attributes.Append(nilAttr);
			return;
		}

		var typeAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
		// The border type byte goes through GetBorderTypeName, which also gives a name for
		// unlisted codes.
		typeAttr.Value = GetBorderTypeName(border.brcType);
		ele.Attributes.Append(typeAttr);
		var colorAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397162), ResourceStrings.GetString(-1865396802));
		// cv is passed to RgbColor and written as its HexValue.
		colorAttr.Value = new RgbColor(border.cv).HexValue;
		ele.Attributes.Append(colorAttr);
		var spaceAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865263588), ResourceStrings.GetString(-1865396802));
		// Spacing and width are the raw fields' ToString output, with no unit conversion.
		spaceAttr.Value = border.dptSpace.ToString();
		ele.Attributes.Append(spaceAttr);
		var sizeAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399727), ResourceStrings.GetString(-1865396802));
		sizeAttr.Value = border.dptLineWidth.ToString();
		ele.Attributes.Append(sizeAttr);
		// The shadow attribute is added only when fShadow is set; otherwise it is absent rather
		// than written as false.
		if (border.fShadow)
		{
			var shadowAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399503), ResourceStrings.GetString(-1865396802));
			shadowAttr.Value = ResourceStrings.GetString(-1865220809);
			ele.Attributes.Append(shadowAttr);
		}
	}
	protected void WriteShading(XmlElement parent, External.Office.Doc.ShadingDescriptor shading)
	{
		// Auto or nil shading writes nothing at all, not even an empty element.
		if (shading.IsAutoOrNill)
			return;

		// Create element.
		var ele = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865404418), ResourceStrings.GetString(-1865396802));

		// Add attributes.
		var fillAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865404444), ResourceStrings.GetString(-1865396802));
		// Both colors are cast to int for RgbColor; cvBack becomes the fill attribute and cvFore
		// the color attribute.
		fillAttr.Value = new RgbColor((int)shading.cvBack).HexValue;
		ele.Attributes.Append(fillAttr);
		var colorAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397162), ResourceStrings.GetString(-1865396802));
		colorAttr.Value = new RgbColor((int)shading.cvFore).HexValue;
		ele.Attributes.Append(colorAttr);
		var patternAttr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
		patternAttr.Value = GetShadingPatternName(shading);
		ele.Attributes.Append(patternAttr);

		// Append the element to the parent.
		parent.AppendChild(ele);
	}
	/// <summary>
	/// Codes 0 and 4, and any byte not listed, all map to the same resource string; for example 4
	/// and 100 both give the value used for 0. Codes 1 to 27 except 4, plus 214 and 215, have their
	/// own entries.
	/// </summary>
	protected string GetBorderTypeName(byte v) => v switch
	{
		0 => ResourceStrings.GetString(-1865193199),
		1 => ResourceStrings.GetString(-1865404439),
		2 => ResourceStrings.GetString(-1865404452),
		3 => ResourceStrings.GetString(-1865404480),
		4 => ResourceStrings.GetString(-1865193199),
		5 => ResourceStrings.GetString(-1865404877),
		6 => ResourceStrings.GetString(-1865404892),
		7 => ResourceStrings.GetString(-1865404905),
		8 => ResourceStrings.GetString(-1865404902),
		9 => ResourceStrings.GetString(-1865404916),
		10 => ResourceStrings.GetString(-1865404805),
		11 => ResourceStrings.GetString(-1865404818),
		12 => ResourceStrings.GetString(-1865404858),
		13 => ResourceStrings.GetString(-1865404738),
		14 => ResourceStrings.GetString(-1865404782),
		15 => ResourceStrings.GetString(-1865404791),
		16 => ResourceStrings.GetString(-1865404704),
		17 => ResourceStrings.GetString(-1865404733),
		18 => ResourceStrings.GetString(-1865405125),
		19 => ResourceStrings.GetString(-1865405165),
		20 => ResourceStrings.GetString(-1865405065),
		21 => ResourceStrings.GetString(-1865405060),
		22 => ResourceStrings.GetString(-1865405077),
		23 => ResourceStrings.GetString(-1865405096),
		24 => ResourceStrings.GetString(-1865405005),
		25 => ResourceStrings.GetString(-1865405024),
		26 => ResourceStrings.GetString(-1865405028),
		27 => ResourceStrings.GetString(-1865405041),
		214 => ResourceStrings.GetString(-1865404941),
		215 => ResourceStrings.GetString(-1865404945),
		_ => ResourceStrings.GetString(-1865193199)
	};
	/// <summary>
	/// Several fractional percentages reuse a neighbouring entry's resource string: Percent_2_5
	/// gives the same value as Percent_5, Percent_7_5 the same as Percent_10, and Percent_97 and
	/// Percent_97_5 the same as Percent_95. The six patterns mapped last give string.Empty, which
	/// WriteShading still writes as an empty attribute value. Any pattern not listed falls back to
	/// the same resource value that WriteBorder writes for a nil border.
	/// </summary>
	private string GetShadingPatternName(External.Office.Doc.ShadingDescriptor shadingDescriptor) => shadingDescriptor.ipat switch
	{
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Automatic => ResourceStrings.GetString(-1865404655),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Solid => ResourceStrings.GetString(-1865404965),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_5 => ResourceStrings.GetString(-1865404977),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_10 => ResourceStrings.GetString(-1865405388),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_20 => ResourceStrings.GetString(-1865405384),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_25 => ResourceStrings.GetString(-1865405396),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_30 => ResourceStrings.GetString(-1865405424),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_40 => ResourceStrings.GetString(-1865405436),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_50 => ResourceStrings.GetString(-1865405432),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_60 => ResourceStrings.GetString(-1865405316),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_70 => ResourceStrings.GetString(-1865405344),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_75 => ResourceStrings.GetString(-1865405356),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_80 => ResourceStrings.GetString(-1865405352),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_90 => ResourceStrings.GetString(-1865405364),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.DarkHorizontal => ResourceStrings.GetString(-1865405264),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.DarkVertical => ResourceStrings.GetString(-1865405269),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.DarkDiagonalCross => ResourceStrings.GetString(-1865405306),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Horizontal => ResourceStrings.GetString(-1865405198),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Vertical => ResourceStrings.GetString(-1865405215),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.DiagonalCross => ResourceStrings.GetString(-1865405232),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_2_5 => ResourceStrings.GetString(-1865404977),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_7_5 => ResourceStrings.GetString(-1865405388),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_12_5 => ResourceStrings.GetString(-1865405248),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_15 => ResourceStrings.GetString(-1865407692),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_17_5 => ResourceStrings.GetString(-1865407692),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_22_5 => ResourceStrings.GetString(-1865405384),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_27_5 => ResourceStrings.GetString(-1865405424),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_32_5 => ResourceStrings.GetString(-1865407688),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_35 => ResourceStrings.GetString(-1865407688),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_37_5 => ResourceStrings.GetString(-1865407700),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_42_5 => ResourceStrings.GetString(-1865405436),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_45 => ResourceStrings.GetString(-1865407728),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_47_5 => ResourceStrings.GetString(-1865407728),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_52_5 => ResourceStrings.GetString(-1865405432),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_55 => ResourceStrings.GetString(-1865407740),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_57_5 => ResourceStrings.GetString(-1865407740),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_62_5 => ResourceStrings.GetString(-1865407736),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_65 => ResourceStrings.GetString(-1865407620),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_67_5 => ResourceStrings.GetString(-1865407620),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_72_5 => ResourceStrings.GetString(-1865405344),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_77_5 => ResourceStrings.GetString(-1865405356),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_82_5 => ResourceStrings.GetString(-1865405352),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_85 => ResourceStrings.GetString(-1865407648),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_87_5 => ResourceStrings.GetString(-1865407660),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_92_5 => ResourceStrings.GetString(-1865405364),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_95 => ResourceStrings.GetString(-1865407656),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_97_5 => ResourceStrings.GetString(-1865407656),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Percent_97 => ResourceStrings.GetString(-1865407656),
		External.Office.Doc.ShadingDescriptor.ShadingPattern.DarkForwardDiagonal => string.Empty,
		External.Office.Doc.ShadingDescriptor.ShadingPattern.DarkBackwardDiagonal => string.Empty,
		External.Office.Doc.ShadingDescriptor.ShadingPattern.DarkCross => string.Empty,
		External.Office.Doc.ShadingDescriptor.ShadingPattern.ForwardDiagonal => string.Empty,
		External.Office.Doc.ShadingDescriptor.ShadingPattern.BackwardDiagonal => string.Empty,
		External.Office.Doc.ShadingDescriptor.ShadingPattern.Cross => string.Empty,
		_ => ResourceStrings.GetString(-1865404536),
	};
}
