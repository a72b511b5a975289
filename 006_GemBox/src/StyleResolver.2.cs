/*
 * Turns built-in style templates, looked up by StyleTemplateType, into Style objects that belong
 * to a DocumentModel. GetStyle builds a fresh style, GetOrAddStyle reuses an existing style or
 * adds one, and FindStyle only looks. CreateStyle is where they meet: it builds the template's
 * default style and attaches a base style by calling GetOrAddStyle again, so base chains are added
 * to the document. For non-base styles it also connects a linked style, adding that style from the
 * templates when needed.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

internal static partial class StyleResolver
{
    /// <summary>
    /// Keyed by template type; a type with no entry makes the lookups below throw
    /// KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<StyleTemplateType, StyleTemplate> styleTemplates;

    /// <summary>
    /// The returned style is not added to the document, though CreateStyle may add its base and
    /// linked styles.
    /// </summary>
    public static Style GetStyle(StyleTemplateType templateType, DocumentModel document)
    {
        ArgumentValidator.NotNull(document, ResourceStrings.GetString(-1865394417));
        return CreateStyle(styleTemplates[templateType], document, false);
    }

    public static Style GetOrAddStyle(StyleTemplateType? templateType, DocumentModel document, bool isBaseStyle)
    {
        if (!templateType.HasValue)
        {
            return null;
        }
        StyleTemplate template = styleTemplates[templateType.Value];
        Style templateStyle = template.GetTemplateStyle();
        // A style with the template's name is reused only if its StyleType matches; otherwise
        // numbered names are tried.
        if (document.Styles.Contains(templateStyle.Name))
        {
            Style existingStyle = document.Styles[templateStyle.Name];
            if (existingStyle.StyleType == templateStyle.StyleType)
            {
                return existingStyle;
            }
            int index = 0;
            string name;
            // Tries Name1, Name2 and so on, returning the first that exists with the matching
            // type. The loop stops at the first unused name, which the new style then takes. For
            // example, if Name exists with another type and Name1 is unused, a new style named
            // Name1 is added.
            while ((document.Styles.Contains(name = templateStyle.Name + (++index).ToString())))
            {
                if (document.Styles[name].StyleType != templateStyle.StyleType)
                {
                    continue;
                }
                return document.Styles[name];
            }
            Style renamedStyle = CreateStyle(template, document, isBaseStyle);
            renamedStyle.Name = name;
            document.Styles.Add(renamedStyle);
            return renamedStyle;
        }
        Style style = CreateStyle(template, document, isBaseStyle);
        document.Styles.Add(style);
        return style;
    }

    public static Style FindStyle(StyleTemplateType? templateType, DocumentModel document)
    {
        if (!templateType.HasValue)
        {
            return null;
        }
        Style templateStyle = styleTemplates[templateType.Value].GetTemplateStyle();
        if (document.Styles.Contains(templateStyle.Name))
        {
            Style existingStyle = document.Styles[templateStyle.Name];
            if (existingStyle.StyleType == templateStyle.StyleType)
            {
                return existingStyle;
            }
            int index = 0;
            string name;
            // Unlike GetOrAddStyle, only the first numbered name (Name1) is checked here.
            if ((document.Styles.Contains(name = templateStyle.Name +
                    (++index).ToString()) && document.Styles[name].StyleType == templateStyle.StyleType))
            {
                return document.Styles[name];
            }
        }
        return null;
    }

    private static Style CreateStyle(StyleTemplate template, DocumentModel document, bool isBaseStyle)
    {
        Style style = template.CreateDefaultStyle();
        // The template's own type names the base template. Null gives no base; otherwise the base
        // is reused or added to the document first, recursively up its chain.
        style.BaseStyle = GetOrAddStyle(template.GetTemplateType(), document, false);
        // Linking runs only for non-base styles whose cmpj() and cmpb() are both non-empty.
        if (!isBaseStyle && !string.IsNullOrEmpty(style.cmpj()) && !string.IsNullOrEmpty(style.cmpb()))
        {
            Style linkedStyle = document.Styles.cmqk(style.cmpj());
            if (linkedStyle == null)
            {
                // When the document has no style found by cmqk for cmpj(), the first template
                // whose style's cmpb() equals cmpj() is added. Passing true stops that new style
                // from running this linking step itself, so two templates that name each other do
                // not recurse. Dictionary enumeration order decides which match comes first.
                foreach (KeyValuePair<StyleTemplateType, StyleTemplate> pair in styleTemplates)
                {
                    if (pair.Value.GetTemplateStyle().cmpb() == style.cmpj())
                    {
                        linkedStyle = GetOrAddStyle(pair.Key, document, true);
                        linkedStyle.cmpc(style.cmpj());
                        break;
                    }
                }
            }
            if (linkedStyle != null)
            {
                linkedStyle.cmpk(style.cmpb());
            }
        }
        return style;
    }

    private abstract class StyleTemplate
    {
        /// <summary>
        /// Template type of the base style that this template's styles derive from; null means
        /// none.
        /// </summary>
        private StyleTemplateType? templateType;

        protected StyleTemplate(StyleTemplateType? templateType)
        {
            SetTemplateType(templateType);
        }

        public StyleTemplateType? GetTemplateType()
        {
            return templateType;
        }

        private void SetTemplateType(StyleTemplateType? value)
        {
            templateType = value;
        }

        /// <summary>
        /// GetTemplateStyle supplies the name and StyleType used for matching, while
        /// CreateDefaultStyle makes a new instance that callers configure and add.
        /// </summary>
        public abstract Style GetTemplateStyle();

        public abstract Style CreateDefaultStyle();
    }
}
