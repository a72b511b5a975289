/*
 * Base for collections whose backing array belongs to an AnnotationHost owner and may be absent,
 * in which case the collection acts as empty. Writes go through GetOrAddCollectionArray, while a
 * removal or clear that empties the array calls OnEmptied, which by default sets the owner's array
 * to null. Derived types react to changes through the no-op hooks OnValidating2, OnAdding and
 * OnRemoving.
 */
using System;
using System.Diagnostics;
using System.Net.Security;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    public abstract class PdfOptionalCollection<T> : PdfCollection<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly AnnotationHost m_owner;

        private protected PdfOptionalCollection(AnnotationHost owner, ArrayElementInfo keyType) : base(keyType)
        {
            m_owner = owner;
        }

        internal sealed override AnnotationHost GetOwner()
        {
            return m_owner;
        }

        /// <summary>
        /// There is no own Source; the array is always reached through the owner.
        /// </summary>
        internal sealed override PdfBasicCollection Source => throw new NotSupportedException();

        internal override PdfArray GetArray()
        {
            return m_owner.GetArray();
        }

        private protected override int GetCount()
        {
            // A missing array counts as zero items.
            return m_owner.GetArray()?.Count ?? 0;
        }

        private protected sealed override int GetRefCount()
        {
            return m_owner.GetArray()?.GetRefCount() ?? 0;
        }

        private protected override T GetItem(int index)
        {
            if (index < 0 || index >= GetCount())
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108212), index, FormatHelpers.FormatPairValues(0, GetCount() - 1));

            // The resolved element is turned into a T by the derived ToItem.
            return ToItem(m_owner.GetArray()?.ResolveItem(index, ElementInfo));
        }

        private protected override void SetItem2(int index, T item)
        {
            if (index < 0 || index >= GetCount())
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108207), index, FormatHelpers.FormatPairValues(0, GetCount() - 1));

            // Validation runs before any change, so if it throws, nothing has been modified;
            // isSetting true marks a replacement rather than an insertion.
            OnValidating2(index, item, true);

            // The replaced item is passed to OnRemoving before the new one is passed to OnAdding,
            // and only then is it stored.
            OnRemoving(this[index]);
            OnAdding(item);

            PdfObjectExtensions.GetOrAddCollectionArray(this).SetResolvedItem(index, ElementInfo, GetBasicObject(item));
        }

        private protected override void InsertItem2(int index, T item)
        {
            // An index equal to Count is allowed and appends the item.
            if (index < 0 || index > GetCount())
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108194), index, FormatHelpers.FormatPairValues(0, GetCount()));

            OnValidating2(index, item, false);

            OnAdding(item);

            PdfObjectExtensions.GetOrAddCollectionArray(this).InsertResolvedItem(index, ElementInfo, GetBasicObject(item));
        }

        private protected override void RemoveItem(int index)
        {
            // Without an array there is nothing to remove, and no hook runs.
            var conditionalArray = m_owner.GetArray();
            if (conditionalArray != null)
            {
                // The item is read before removal so that OnRemoving still sees it.
                OnRemoving(this[index]);
                conditionalArray.RemoveAt(index);
                // Removing the last item triggers OnEmptied.
                if (conditionalArray.Count == 0)
                    OnEmptied();
            }
        }

        private protected override void ClearItems()
        {
            var conditionalArray = m_owner.GetArray();
            if (conditionalArray != null)
            {
                // OnRemoving runs for every item while they are still present, before the array is
                // cleared.
                foreach (var item in this)
                    OnRemoving(item);

                conditionalArray.Clear();
                // OnEmptied runs whenever an array existed, even if it was already empty.
                OnEmptied();
            }
        }

        private protected override int IndexOfItem2(T item)
        {
            // The item is turned into its basic object and searched in the array; -1 is returned
            // when there is no array.
            return m_owner.GetArray()?.IndexOf(GetBasicObject(item)) ?? -1;
        }

        private protected virtual void OnValidating2(int index, T item, bool isSetting)
        { }

        private protected virtual void OnAdding(T item)
        { }

        private protected virtual void OnRemoving(T item)
        { }

        private protected virtual void OnEmptied()
        {
            // Drops the owner's array, so an emptied collection leaves no array behind.
            m_owner.SetArray(null);
        }
    }
}
