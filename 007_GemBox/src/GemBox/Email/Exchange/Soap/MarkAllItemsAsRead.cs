/*
 * MarkAllItemsAsRead request in the messages namespace. It carries a ReadFlag, a
 * SuppressReadReceipts flag and a FolderIds list, ranked 1 to 3.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Name("MarkAllItemsAsRead")]
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    class MarkAllItemsAsRead : ComplexElement
    {

        public MarkAllItemsAsRead()
        {
        }


        /// <summary>
        /// Both flags are SimpleElement&lt;bool&gt; values and are placed ahead of the folder list.
        /// </summary>
        [Name("ReadFlag")]
        [Order(1)]
        public SimpleElement<bool> ReadFlag { get; set; }


        [Name("SuppressReadReceipts")]
        [Order(2)]
        public SimpleElement<bool> SuppressReadReceipts { get; set; }


        [Name("FolderIds")]
        [Order(3)]
        public ArrayOfBaseFolderIdsType FolderIds { get; set; }

    }
}
