/*
 * Wraps a named data member as a choice option whose label and record count come from values set
 * through its accessors, not from the request, scope or output passed in.
 */
namespace GemBox.Document
{
    internal sealed class ObjectDataSource : ChoiceOption
    {
        #region Constructor

        /// <summary>
        /// The data member name is stored only here and read back only through GetSourceName.
        /// </summary>
        internal ObjectDataSource(string dataMember)
        {
            this.DataMember = dataMember;
        }

        #endregion

        #region Method

        public int GetCount()
        {
            return this.Count;
        }

        public void SetCount(int value)
        {
            this.Count = value;
        }

        public string GetLabel2()
        {
            return this.Value;
        }

        public void SetLabel2(string value)
        {
            this.Value = value;
        }

        public string GetSourceName()
        {
            return this.DataMember;
        }

        /// <summary>
        /// Uses no argument except recordCount, which it fills from Count; text and label stay as
        /// the caller passed them.
        /// </summary>
        protected override string ReadLabelWithCount(bool useTextFormat, RequestContext requestContext, ExecutionScope scope, ref OutputContext output, ref string text, ref string label, ref int recordCount)
        {
            recordCount = this.GetCount();
            // The label returned is whatever SetLabel2 last stored in Value.
            return this.GetLabel2();
        }

        #endregion
    }
}
