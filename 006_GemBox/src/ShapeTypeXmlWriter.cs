/*
 * Serializes an Office ShapeType to XML on the wrapped XmlWriter, one element per call. The type
 * code, geometry strings and flags become attributes, and nested children hold joins, formulas,
 * path settings, locks, the text path and handles. Oval types produce no output. The lock child is
 * a single XmlElement built in the constructor and reused: each call adds lock attributes to it,
 * writes it only when something was added, then resets it. All element and attribute names come
 * from ResourceStrings, and the writer is flushed at the end of every call.
 */
using System;
using System.Text;
using System.Xml;

internal sealed class ShapeTypeXmlWriter : XmlAttributeWriterBase, IWriter<External.Office.Drawing.Shapetypes.ShapeType>
{
    /// <summary>
    /// Reusable lock element. Between calls it holds only the one attribute written in the
    /// constructor, which the Count &gt; 1 test below relies on.
    /// </summary>
    private XmlElement lockElement;

    public ShapeTypeXmlWriter(XmlWriter output) : base(output)
    {
        // Created from the base class's document so that it can be written out later with WriteTo.
        lockElement = document.CreateElement(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865411136), ResourceStrings.GetString(-1865404112));
        WriteAttribute(lockElement, ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865412100), ResourceStrings.GetString(-1865409966), ResourceStrings.GetString(-1865403692));
    }

    public void WriteShapeType(External.Office.Drawing.Shapetypes.ShapeType shapeType)
    {
        // OvalType instances skip the whole element, but the Flush at the end still runs.
        if (!((object) shapeType is External.Office.Drawing.Shapetypes.OvalType))
        {
            writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865411531), ResourceStrings.GetString(-1865403692));
            // The id is the prefix from BuildShapeId followed by the type code.
            writer.WriteAttributeString(ResourceStrings.GetString(-1865399963), BuildShapeId(shapeType));
            writer.WriteAttributeString(ResourceStrings.GetString(-1865411744), ResourceStrings.GetString(-1865411547));
            // This overload takes prefix, local name and namespace, so the type code's ToString
            // text goes into a namespaced attribute.
            writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865411565), ResourceStrings.GetString(-1865404112), shapeType.TypeCode.ToString());
            if (shapeType.AdjustmentValues != null)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865412182), shapeType.AdjustmentValues);
            }
            if (shapeType.Path != null)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865257199), shapeType.Path);
            }
            if (shapeType.PreferRelative)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865411559), ResourceStrings.GetString(-1865404112), ResourceStrings.GetString(-1865225611));
            }
            // Filled and Stroked are written only when false, with the same constant value; a true
            // value writes nothing.
            if (!shapeType.Filled)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865412171), ResourceStrings.GetString(-1865223057));
            }
            if (!shapeType.Stroked)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865412168), ResourceStrings.GetString(-1865223057));
            }
            // A joins child is written only when Joins differs from none, and it carries the enum
            // name.
            if (shapeType.Joins != External.Office.Drawing.Shapetypes.ShapeType.JoinStyle.none)
            {
                writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865411794), ResourceStrings.GetString(-1865403692));
                writer.WriteAttributeString(ResourceStrings.GetString(-1865411468), shapeType.Joins.ToString());
                writer.WriteEndElement();
            }
            // A null or empty formula list writes no container; otherwise each string becomes a
            // child element of its own.
            if (shapeType.Formulas != null && shapeType.Formulas.Count > 0)
            {
                writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865411484), ResourceStrings.GetString(-1865403692));
                foreach (string formula in shapeType.Formulas)
                {
                    writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865223057), ResourceStrings.GetString(-1865403692));
                    writer.WriteAttributeString(ResourceStrings.GetString(-1865411499), formula);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // This child is always written, even with no attributes, and it uses the same local
            // name as the Path attribute.
            writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865257199), ResourceStrings.GetString(-1865403692));
            if (shapeType.ShapeConcentricFill)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865411493), ResourceStrings.GetString(-1865225611));
            }
            if (shapeType.Limo != null)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865411403), shapeType.Limo);
            }
            if (shapeType.TextPath)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865411398), ResourceStrings.GetString(-1865225611));
            }
            // When ConnectorLocations is set, the connector type attribute gets a fixed value and
            // ConnectorType is ignored. ConnectorType is used only when there are no locations.
            if (shapeType.ConnectorLocations != null)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865411415), ResourceStrings.GetString(-1865404112), ResourceStrings.GetString(-1865382536));
                writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865411449), ResourceStrings.GetString(-1865404112), shapeType.ConnectorLocations);
            }
            else if (shapeType.ConnectorType != null)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865411415), ResourceStrings.GetString(-1865404112), shapeType.ConnectorType);
            }
            if (shapeType.TextboxRectangle != null)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865411339), shapeType.TextboxRectangle);
            }
            if (shapeType.ConnectorAngles != null)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865411357), ResourceStrings.GetString(-1865404112), shapeType.ConnectorAngles);
            }
            // ExtrusionOk is written only when false.
            if (!shapeType.ExtrusionOk)
            {
                writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865411361), ResourceStrings.GetString(-1865404112), ResourceStrings.GetString(-1865223057));
            }
            writer.WriteEndElement();
            // Each lock attribute needs both its use flag and its value flag; either one alone
            // writes nothing.
            if (shapeType.Lock.fUsefLockAspectRatio && shapeType.Lock.fLockAspectRatio)
            {
                WriteAttribute(lockElement, null, ResourceStrings.GetString(-1865411379), ResourceStrings.GetString(-1865225611), null);
            }
            if (shapeType.Lock.fUsefLockText && shapeType.Lock.fLockText)
            {
                // The constructor's attribute is written again before the text-lock attribute is
                // added.
                WriteAttribute(lockElement, ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865412100), ResourceStrings.GetString(-1865409966), ResourceStrings.GetString(-1865403692));
                WriteAttribute(lockElement, null, ResourceStrings.GetString(-1865258864), ResourceStrings.GetString(-1865225611), null);
            }
            if (shapeType.LockShapeType)
            {
                WriteAttribute(lockElement, null, ResourceStrings.GetString(-1865411531), ResourceStrings.GetString(-1865225611), null);
            }
            // More than the constructor's one attribute means at least one lock applied. Example:
            // with only LockShapeType set there are 2 attributes, so the element is written,
            // cleared and given back its initial attribute for the next call.
            if (lockElement.Attributes.Count > 1)
            {
                lockElement.WriteTo(writer);
                lockElement.RemoveAllAttributes();
                WriteAttribute(lockElement, ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865412100), ResourceStrings.GetString(-1865409966), ResourceStrings.GetString(-1865403692));
            }
            // Uses the same TextPath flag that also set an attribute on the path child above.
            if (shapeType.TextPath)
            {
                writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865411839), ResourceStrings.GetString(-1865403692));
                writer.WriteAttributeString(ResourceStrings.GetString(-1865170099), ResourceStrings.GetString(-1865225611));
                StringBuilder sb = new StringBuilder();
                if (shapeType.TextKerning)
                {
                    sb.Append(ResourceStrings.GetString(-1865413829));
                }
                // Only TextKerning can add to the builder, so this attribute appears only when
                // kerning is on.
                if (sb.Length > 0)
                {
                    writer.WriteAttributeString(ResourceStrings.GetString(-1865410237), sb.ToString());
                }
                writer.WriteAttributeString(ResourceStrings.GetString(-1865413866), ResourceStrings.GetString(-1865225611));
                writer.WriteEndElement();
            }
            // Each handle becomes a child that carries only its non-null fields as attributes.
            if (shapeType.Handles != null && shapeType.Handles.Count > 0)
            {
                writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865413864), ResourceStrings.GetString(-1865403692));
                foreach (External.Office.Drawing.Shapetypes.ShapeType.Handle handle in shapeType.Handles)
                {
                    writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865222999), ResourceStrings.GetString(-1865403692));
                    if (handle.position != null)
                    {
                        writer.WriteAttributeString(ResourceStrings.GetString(-1865412552), handle.position);
                    }
                    if (handle.switchHandle != null)
                    {
                        writer.WriteAttributeString(ResourceStrings.GetString(-1865413878), handle.switchHandle);
                    }
                    if (handle.xrange != null)
                    {
                        writer.WriteAttributeString(ResourceStrings.GetString(-1865413763), handle.xrange);
                    }
                    if (handle.yrange != null)
                    {
                        writer.WriteAttributeString(ResourceStrings.GetString(-1865413792), handle.yrange);
                    }
                    if (handle.polar != null)
                    {
                        writer.WriteAttributeString(ResourceStrings.GetString(-1865413805), handle.polar);
                    }
                    if (handle.radiusrange != null)
                    {
                        writer.WriteAttributeString(ResourceStrings.GetString(-1865413817), handle.radiusrange);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Closes the shape type element opened at the top of the branch.
            writer.WriteEndElement();
        }
        // XmlWriter.Flush pushes buffered output to the underlying writer before returning, for
        // OvalType as well.
        writer.Flush();
    }

    public static string BuildShapeId(External.Office.Drawing.Shapetypes.ShapeType shapeType)
    {
        // Appends TypeCode to a fixed prefix; WriteShapeType writes this same string as the
        // element's id attribute.
        StringBuilder sb = new StringBuilder(ResourceStrings.GetString(-1865413707));
        sb.Append(shapeType.TypeCode);
        return sb.ToString();
    }
}
