/*
 * Holds one content operator's name together with the operands collected for it, and converts
 * those operands on demand through PdfContentConvert.
 */
using System.Collections.Generic;
using System.Linq;

namespace External.Pdf.Fixed.Content
{
    internal sealed class Operator
    {
        private string name;
        private IList<object> operands;
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        /// <summary>
        /// The constructor creates this list empty, and it is never replaced, so callers fill it by
        /// adding through this getter.
        /// </summary>
        public IList<object> Operands
        {
            get { return this.operands; }
        }
        public Operator(string name)
        {
            this.Name = name;
            this.SetOperands(new List<object>());
        }
        private void SetOperands(IList<object> value)
        {
            this.operands = value;
        }
        public double GetNumberOperand(int index)
        {
            return PdfContentConvert.ToNumber(this.Operands[index]);
        }
        public int GetIntegerOperand(int index)
        {
            return PdfContentConvert.ToInteger(this.Operands[index]);
        }
        public string GetStringOperand(int index)
        {
            return PdfContentConvert.ToString(this.Operands[index]);
        }
        /// <summary>
        /// Returns null when the operand is not a string, instead of converting it; an index out of
        /// range still throws.
        /// </summary>
        public string GetStringOrNullOperand(int index)
        {
            if (!(this.Operands[index] is string))
            {
                return null;
            }
            return this.GetStringOperand(index);
        }
        public double[] GetNumberArrayOperand(int index)
        {
            return PdfContentConvert.ToNumberArray(this.Operands[index]);
        }
        /// <summary>
        /// Collects the leading int or double operands and stops at the first operand of another
        /// type: operands 1, 2.5, a name and 3 give [1, 2.5].
        /// </summary>
        public double[] GetNumberOperands()
        {
            List<double> list = new List<double>();
            for (int i = 0; i < this.Operands.Count; i++)
            {
                object operand = this.Operands[i];
                if (!(operand is int) && !(operand is double))
                {
                    break;
                }
                list.Add(this.GetNumberOperand(i));
            }
            return list.ToArray();
        }
        public override string ToString()
        {
            return this.Name;
        }
    }
}
