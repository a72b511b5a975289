/*
 * Turns parsed content-stream objects into boxed .NET values and the program's own Array,
 * Dictionary and Operator types, and provides helpers that unbox those values again. Convert
 * recurses through arrays, dictionaries and operator operands, so a whole operation becomes a tree
 * of converted values, while null input, comments and any other object type become null.
 */
namespace External.Pdf.Fixed.Content
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using External.Pdf.Content.Objects;

    internal static class PdfContentConvert
    {
        public static object Convert(CObject contentObject)
        {
            if (contentObject == null)
            {
                return null;
            }

            switch (contentObject.ObjectType)
            {
                case ContentObjectType.Integer:
                    return ((CInteger)contentObject).Value;

                case ContentObjectType.Real:
                    return ((CReal)contentObject).Value;

                // Drops the first character of the stored name, so a name held as "/F1" becomes
                // "F1"; dictionary keys below are trimmed the same way.
                case ContentObjectType.Name:
                    return ((CName)contentObject).Name.Substring(1);

                case ContentObjectType.String:
                    return ((CString)contentObject).Value;

                case ContentObjectType.Array:
                    {
                        // Each item converts recursively; a comment item still takes a slot in the
                        // array, as null.
                        Array array = new Array();

                        foreach (CObject item in (CSequence)contentObject)
                        {
                            array.Add(PdfContentConvert.Convert(item));
                        }

                        return array;
                    }

                case ContentObjectType.Dictionary:
                    {
                        Dictionary dictionary = new Dictionary();

                        foreach (
                            KeyValuePair<string, CObject> pair in
                            (CDictionary)contentObject)
                        {
                            dictionary.Add(pair.Key.Substring(1),
                                Convert(pair.Value));
                        }

                        return dictionary;
                    }

                case ContentObjectType.Operator:
                    {
                        COperator contentOperator = (COperator)contentObject;

                        // The operator name is kept whole, unlike names and keys; operands are
                        // converted in order.
                        Operator op = new Operator(contentOperator.Name);

                        foreach (CObject operand in contentOperator.Operands)
                        {
                            op.Operands.Add(Convert(operand));
                        }

                        return op;
                    }

                case ContentObjectType.Comment:
                default:
                    return null;
            }
        }

        public static string ToString(object value)
        {
            return (string)value;
        }

        /// <summary>
        /// Unboxing cast: the value must be boxed exactly as an int, otherwise InvalidCastException
        /// is thrown; ToNumber is the lenient one.
        /// </summary>
        public static int ToInteger(object value)
        {
            return (int)value;
        }

        /// <summary>
        /// Accepts any convertible boxed number, so an integer 2 gives 2.0; the invariant culture
        /// matters only for string input.
        /// </summary>
        public static double ToNumber(object value)
        {
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static bool ToBoolean(object value)
        {
            return (bool)value;
        }

        /// <summary>
        /// Each element goes through ToNumber, so mixed integer and real entries work; an empty
        /// array yields an empty double array.
        /// </summary>
        public static double[] ToNumberArray(object value)
        {
            Array array = (Array)value;

            double[] numbers = new double[array.Count];

            for (int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = ToNumber(array[i]);
            }

            return numbers;
        }
    }
}
