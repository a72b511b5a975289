/*
 * Extension helpers over a field object collection: a depth-first walk of terminal fields, lookup
 * or creation of a group chain from a dotted name, and generation of a numbered partial name not
 * yet used in one collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Pdf.Forms
{
    internal static class PdfFieldObjectExtensions
    {
        internal static IEnumerable<PdfField> AllTerminal(this PdfFieldObjectCollection fieldObjectCollection)
        {
            foreach (IPdfFieldObject fieldObject in fieldObjectCollection)
            {
                if (fieldObject.IsTerminal)
                {
                    yield return (PdfField) fieldObject;
                }
                else
                {
                    // Groups are expanded in place, so terminal fields come out in depth-first
                    // document order.
                    foreach (var field in AllTerminal(((PdfFieldGroup) fieldObject).FieldObjects))
                        yield return field;
                }
            }
        }

        internal static PdfFieldGroup GetOrCreateFieldGroup(this PdfFieldObjectCollection fieldObjectCollection, string fieldGroupName)
        {
            PdfFieldGroup fieldGroup = null;

            // Splits at the first dot: "a.b.c" resolves "a" here and recurses into it with "b.c".
            var separatorIndex = fieldGroupName.IndexOf(PdfFieldObjectCollection.FieldNameSeparatorChar);

            string currentFieldGroupName = separatorIndex >= 0
                ? fieldGroupName.Substring(0, separatorIndex)
                : fieldGroupName;

            var existingFieldGroup = fieldObjectCollection[currentFieldGroupName];

            if (existingFieldGroup != null)
            {
                fieldGroup = existingFieldGroup as PdfFieldGroup;

                // An existing entry with that name must be a group with no field type entry; a
                // terminal field or typed group throws.
                if (fieldGroup == null || PdfField.GetFieldObjectTypeEntry(fieldGroup.Dictionary) != null)
                    throw new System.InvalidOperationException();
            }
            else
            {
                // Adding attaches the new group, which sets its Parent entry to the owner.
                fieldGroup = PdfFieldGroup.Create();
                fieldGroup.PartialName = currentFieldGroupName;
                fieldObjectCollection.Add(fieldGroup);
            }

            if (separatorIndex < 0)
                return fieldGroup;

            var nextFieldGroupName = fieldGroupName.Substring(separatorIndex + 1);

            return GetOrCreateFieldGroup(fieldGroup.FieldObjects, nextFieldGroupName);
        }

        internal static string GetNextUniquePartialName(this PdfFieldObjectCollection fieldObjectCollection, string partialNamePrefix)
        {
            // Numbering starts at 1: with prefix "Text" and "Text1" and "Text2" taken, this
            // returns "Text3". Only this collection's direct children are checked.
            int uniqueNumber = 1;
            string partialName = partialNamePrefix + uniqueNumber;

            while (fieldObjectCollection.Any(f => f.PartialName == partialName))
            {
                partialName = partialNamePrefix + ++uniqueNumber;
            }

            return partialName;
        }
    }
}
