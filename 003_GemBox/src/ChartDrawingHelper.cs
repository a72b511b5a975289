/*
 * Moves chart data between XML elements and writer calls. BuildTree reads each node's attributes
 * and the texts of its children into PropertyBag3 items, and WriteTree writes such items back as
 * nested elements with attributes and empty child elements. WriteKeyValues turns a delimited key
 * and quoted value string into attributes, while WriteKeyValue and WriteText route strings through
 * WriteEscaped, which replaces characters that XmlWriter2.XmlChars rejects with a numeric escape.
 */
using System;
using System.Collections.Generic;



internal static class ChartDrawingHelper
{
    public static void WriteKeyValues(XmlWriter2 writer, string text)
    {
        // Tokens are read in pairs, key then quoted value, so the text must split into an even
        // number of tokens and each value needs at least two characters because its first and last
        // are cut off; e.g. tokens a and "x" give attribute a with value x.
        var parts = text.Split(Delimiters.TertiaryTokens, StringSplitOptions.None).GetEnumerator();
        while (parts.MoveNext())
        {
            var key = (string)parts.Current;
            parts.MoveNext();
            var quoted = (string)parts.Current;
            writer.WriteAttribute(key, quoted.Substring(1, quoted.Length - 2));
        }
    }

    public static ItemCollection3 BuildTree(XElementHandle root, Func<XElementHandle, Boolean> filter)
    {
        var result = new ItemCollection3();
        // Each direct node becomes one bag holding its attributes as pairs and, as names, the
        // texts of those children that pass the check below.
        ChildCollection nodes = root.TakeNodes();

        using (NodeEnumerator nodeEnumerator
                = nodes.GetEnumerator())
        {
            while (nodeEnumerator.MoveNext())
            {
                var node = nodeEnumerator.Current;

                var bag = new PropertyBag3();

                using (XmlReaderWrapper.AttributeEnumerator attributes
                        = node.Attributes2().GetEnumerator())
                {
                    while (attributes.MoveNext())
                    {
                        KeyValuePair<string, string> pair = attributes.Current;
                        bag.GetPairs().Add(new Tuple<string, string>(pair.Key, pair.Value));
                    }
                }
                ChildCollection children = node.TakeNodes();
                using (NodeEnumerator childEnumerator
                        = children.GetEnumerator())
                {
                    while (childEnumerator.MoveNext())
                    {
                        XElementHandle child = childEnumerator.Current;

                        string text = child.TakeText();

                        // The callback receives the element parsed from the child's text; the text
                        // is added as a name each time the callback runs with an element for which
                        // the filter returns false.
                        XElementHandle.Load(text, element =>
                        {
                            if (!filter.Invoke(element))
                            {
                                bag.GetNames().Add(text);
                            }
                        });

                    }
                }

                // Nodes that yield no names are dropped even when they have attributes.
                if (bag.GetNames().Count
                        > 0)
                {
                    result.GetItems().Add(bag);
                }
            }
        }
        // Returns null rather than an empty collection, which WriteTree handles the same way as no
        // items.
        return result.GetItems().Count > 0 ? result : null;
    }

    public static void WriteTree(XmlWriter2 writer, ItemCollection3 items, Action action, string indent)
    {
        // Nothing is written only when there are no items and no action; with an action but no
        // items, the outer element is still written around the action's output.
        if (items == null || items.GetItems().Count == 0)
        {
            if (action == null)
            {
                return;
            }
        }

        // A null indent gives bare names; a non-null indent, even an empty one, is extended by a
        // fixed label and then prefixes every element name written here.
        indent = indent == null ? string.Empty : indent + StringTable.GetLabel(-535622782);

        writer.WriteStartElement(indent
                + StringTable.GetLabel(-535091187));

        if (items != null)
        {
            foreach (PropertyBag3 bag in items.GetItems())
            {
                // Each bag becomes one element, with its pairs written as attributes first and
                // then one empty element per name, since attributes must come before child
                // content.
                writer.WriteStartElement(indent
                        + StringTable.GetLabel(-535771239));
                foreach (Tuple<string, string> t in bag.GetPairs())
                {
                    writer.WriteAttribute(t.Item1, t.Item2);
                }
                foreach (string v in bag.GetNames())
                {
                    writer.WriteEmptyElement(v);
                }
                writer.WriteEndElement();
            }
        }
        // The action runs after the items and before the outer element closes, so its output
        // becomes the last content inside the outer element.
        if (action != null)
        {
            action();
        }
        writer.WriteEndElement();
    }

    public static void WriteKeyValue(this XmlWriter2 writer, string name, string value)
    {
        WriteEscaped(text => writer.WriteAttribute(name, text), value);
    }

    public static void WriteText(this XmlWriter2 writer, string text)
    {
        WriteEscaped(writer.WriteValue<string>, text);
    }

    private static void WriteEscaped(Action<string> write, string text)
    {
        string result = string.Empty;
        // Text that passes the check as a whole is written in one piece; otherwise it is rebuilt
        // character by character.
        if (XmlWriter2.XmlChars.IsValid(text))
        {
            write(text);
            return;
        }

        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char e = source[i];
            if (XmlWriter2.XmlChars.IsValid(e.ToString()))
            {
                result += e.ToString();
            }
            else
            {
                // Each rejected character becomes a label, its UTF-16 code in decimal padded to
                // four digits, and a closing label; e.g. code 7 gives 0007 between the labels,
                // while 12345 stays five digits.
                result = result + StringTable.GetLabel(-535069954)
                        + ((int)e).ToString(System.Globalization.CultureInfo
                                .InvariantCulture)
                        .PadLeft(4, '0')
                        + StringTable.GetLabel(-535676619);
            }
        }
        write(result);
    }
}
