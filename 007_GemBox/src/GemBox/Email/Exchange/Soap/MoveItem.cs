/*
 * MoveItem request that reuses every field of BaseMoveCopyItemType under its own element name.
 */
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Name("MoveItem")]
    class MoveItem : BaseMoveCopyItemType
    {

        public MoveItem()
        {
        }

    }
}
