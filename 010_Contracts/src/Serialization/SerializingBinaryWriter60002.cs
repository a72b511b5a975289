/*
 * Writes the 60002 layout, which changes only the body of date attributes.
 */
using Contracts.Data;
using System;

namespace Contracts.Serialization
{
    [System.Reflection.Obfuscation(Exclude=true)]
    [SerializationVersion(60002)]
    public  class SerializingBinaryWriter60002 : SerializingBinaryWriter60001
    {
        public SerializingBinaryWriter60002(System.IO.Stream s)
                : base(s, 60002)
        { }

        public SerializingBinaryWriter60002(System.IO.Stream s, int parent)
                : base(s, parent)
        { }

        /// <summary>
        /// A flag tells the reader which form follows: true for an AttributeDateValue, then its
        /// DateTime ticks and IsUTCCorrected; false for any other value, then the boxed DateTime as
        /// ticks.
        /// </summary>
        protected override void WriteAttributeDateValue(AttributeValue value)
        {
            if (value is AttributeDateValue date_value)
            {
                Write(true);
                Write(date_value.DateTime.Value);
                Write(date_value.IsUTCCorrected);
                return;
            }

            Write(false);
            Write((DateTime)value.Value);
        }
    }
}
