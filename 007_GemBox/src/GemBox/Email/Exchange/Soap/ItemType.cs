/*
 * Base item element listing the common item fields from Subject through Importance. Each field is
 * placed by an Order value from 1 to 10 and defaults to the types namespace. MessageType inherits
 * these fields and adds its own at Orders 101 to 108, so item fields always rank ahead of message
 * fields.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;
using System;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class ItemType : ComplexElement
    {

        public ItemType()
        {

        }


        [Name("Subject")]
        [Order(1)]
        public SimpleElement<string> Subject { get; set; }


        [Name("Body")]
        [Order(2)]
        public SimpleElement<string> Body { get; set; }


        [Name("Categories")]
        [Order(3)]
        public ArrayOfStringsType Categories { get; set; }


        [Name("InReplyTo")]
        [Order(4)]
        public SimpleElement<string> InReplyTo { get; set; }


        /// <summary>
        /// DateTimeCreated is the one DateTime-typed field, which is why System is imported.
        /// </summary>
        [Name("DateTimeCreated")]
        [Order(5)]
        public SimpleElement<DateTime> DateTimeCreated { get; set; }


        [Name("TextBody")]
        [Order(6)]
        public SimpleElement<string> TextBody { get; set; }


        /// <summary>
        /// Unlike the other members this is an array, so several extended properties can sit at
        /// Order 7.
        /// </summary>
        [Name("ExtendedProperty")]
        [Order(7)]
        public ExtendedPropertyType[] ExtendedProperties { get; set; }


        [Name("IsReadReceiptRequested")]
        [Order(8)]
        public SimpleElement<bool> IsReadReceiptRequested { get; set; }


        [Name("IsDeliveryReceiptRequested")]
        [Order(9)]
        public SimpleElement<bool> IsDeliveryReceiptRequested { get; set; }


        [Name("Importance")]
        [Order(10)]
        public SimpleElement<string> Importance { get; set; }

    }
}
