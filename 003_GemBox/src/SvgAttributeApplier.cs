/*
 * Finds the property on an SVG element's type that matches an attribute name, converts the string
 * value with the invariant culture and assigns it. Property lookups are cached per element type
 * and attribute name in a shared static dictionary guarded by a lock. Conversion or assignment
 * failures are only traced as warnings, which TRACE keeps compiled in. Attributes with no matching
 * property go into CustomAttributes; style elements drop type, media, title and desc.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using External.Svg;

internal sealed partial class SvgAttributeApplier
{
    internal static bool ApplyAttribute(SvgElement element, string attributeName, string attributeValue, ElementContext context, bool requireProperty)
    {
        #region Get Property

        Type elementType = element.GetType();
        PropertyDescriptorCollection properties;

        // The lock makes the check-then-Add steps atomic; without it two threads could Add the
        // same key, and Dictionary.Add throws on duplicates.
        lock (SvgAttributeApplier.PropertyCacheLock)
        {
            if (SvgAttributeApplier.PropertyCache.Keys.Contains(elementType))
            {
                if (SvgAttributeApplier.PropertyCache[elementType].Keys.Contains(attributeName))
                {
                    properties = SvgAttributeApplier.PropertyCache[elementType][attributeName];
                }
                else
                {
                    // Empty results are cached too, so unknown attributes also skip TypeDescriptor
                    // on later calls.
                    properties = TypeDescriptor.GetProperties(elementType, new Attribute[] { new PropertyFilterAttribute(attributeName) });
                    SvgAttributeApplier.PropertyCache[elementType].Add(attributeName, properties);
                }
            }
            else
            {
                properties = TypeDescriptor.GetProperties(elementType, new Attribute[] { new PropertyFilterAttribute(attributeName) });
                SvgAttributeApplier.PropertyCache.Add(elementType, new Dictionary<string, PropertyDescriptorCollection>());
                SvgAttributeApplier.PropertyCache[elementType].Add(attributeName, properties);
            }
        }

        #endregion

        if (properties.Count > 0)
        {
            // Only the first matching property is used.
            PropertyDescriptor property = properties[0];

            #region Set property

            try
            {
                // An "infinity" offset is replaced with a fixed large percentage before
                // conversion.
                if (attributeName == "offset" && attributeValue == "infinity")
                {
                    attributeValue = "100000.0%";
                }

                property.SetValue(element, property.Converter.ConvertFrom(context, System.Globalization.CultureInfo.InvariantCulture, attributeValue));
            }
            catch
            {
                Trace.TraceWarning(string.Format("Failed to set '{0}' property of type '{1}' to value '{2}'.", attributeName, property.PropertyType.FullName, attributeValue));
            }
            #endregion
        }
        else
        {
            if (string.Equals(element.ElementName, "style", StringComparison.OrdinalIgnoreCase))
            {
                #region Element name "style"

                // Names are compared case-insensitively; the four listed names are neither set nor
                // stored, yet the call returns true.
                if (!string.Equals(attributeName, "type", StringComparison.OrdinalIgnoreCase) && !string.Equals(attributeName, "media", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(attributeName, "title", StringComparison.OrdinalIgnoreCase) && !string.Equals(attributeName, "desc", StringComparison.OrdinalIgnoreCase))
                {
                    element.CustomAttributes[attributeName] = attributeValue;
                }
                #endregion
            }
            else if (requireProperty == true)
            {
                // The only false result: no property matched, the element is not style, and a
                // property was required.
                return false;
            }
            else
            {
                element.CustomAttributes[attributeName] = attributeValue;
            }
        }

        return true;
    }
}
