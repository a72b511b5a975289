/*
 * Message element that extends ItemType with sender, recipient lists, From, InternetMessageId,
 * IsRead and ReplyTo. These are ranked 101 to 108, so they follow every ItemType field at Orders 1
 * to 10. Unlike ItemType, it declares the types namespace on the element itself.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class MessageType : ItemType
    {

        public MessageType()
        {

        }


        /// <summary>
        /// Sender and From are single recipients, while ToRecipients, CcRecipients, BccRecipients
        /// and ReplyTo are ArrayOfRecipientsType lists.
        /// </summary>
        [Name("Sender")]
        [Order(101)]
        public SingleRecipientType Sender { get; set; }


        [Name("ToRecipients")]
        [Order(102)]
        public ArrayOfRecipientsType ToRecipients { get; set; }


        [Name("CcRecipients")]
        [Order(103)]
        public ArrayOfRecipientsType CcRecipients { get; set; }


        [Name("BccRecipients")]
        [Order(104)]
        public ArrayOfRecipientsType BccRecipients { get; set; }


        [Name("From")]
        [Order(105)]
        public SingleRecipientType From { get; set; }


        [Name("InternetMessageId")]
        [Order(106)]
        public SimpleElement<string> InternetMessageId { get; set; }


        [Name("IsRead")]
        [Order(107)]
        public SimpleElement<bool> IsRead { get; set; }



        [Name("ReplyTo")]
        [Order(108)]
        public ArrayOfRecipientsType ReplyTo { get; set; }

    }
}
