/*
 * Holds a processing-instruction node with a required, fixed target and mutable data.
 */
namespace External.Html
{
    using System;

    internal sealed class HtmlProcessingInstruction : HtmlNode
    {
        private string data;
        private readonly string target;

        public HtmlProcessingInstruction(string target, string data)
        {
            if (string.IsNullOrEmpty(target))
            {
                throw new ArgumentException(Class15.smethod_0(-1943176364), Class15.smethod_0(-1943164731));
            }
            this.target = target;
            this.Data = data;
        }

        public string Target
        {
            get { return this.target; }
        }

        public override HtmlNodeType NodeType
        {
            get { return HtmlNodeType.ProcessingInstruction; }
        }

        public string Data
        {
            get { return this.data; }
            // Every assignment trims, including the one in the constructor, so " a=1 " is stored
            // as "a=1". Null stays null.
            set { this.data = value?.Trim(); }
        }
    }
}
