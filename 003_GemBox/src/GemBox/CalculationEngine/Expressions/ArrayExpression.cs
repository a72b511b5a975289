/*
 * Represents an array literal made of sub-expressions. It prints as braces around the elements,
 * joined by the parser's default-culture list separator. Evaluating it evaluates each element in
 * order into an object array, and EvaluateAsRange wraps that array in a SimpleRange. A null
 * element list is kept as null: it prints as empty braces, evaluates to null and hashes to 0, and
 * Equals treats two such arrays as equal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace GemBox.CalculationEngine.Expressions
{
    internal sealed class ArrayExpression : Expression
    {
        public ReadOnlyCollection<Expression> Elements { get; private set; }

        /// <summary>
        /// ReadOnlyCollection wraps the given list without copying it, so later changes to that
        /// list show through Elements; a null argument leaves Elements null.
        /// </summary>
        public ArrayExpression(IList<Expression> elements)
        {
            if (elements != null)
                Elements = new ReadOnlyCollection<Expression>(elements);
        }

        public override ExpressionType ExpressionType => ExpressionType.Array;

        internal override void ToString(StringBuilder buffer, bool insertSpace, bool formatted, ExpressionContext context)
        {
            if (insertSpace & formatted)
                buffer.Append(' ');

            buffer.Append('{');

            if (Elements != null)
            {
                for (int i = 0; i < Elements.Count; i++)
                {
                    // Each element after the first is asked to insert a space, so formatted output
                    // spaces out the elements while unformatted output keeps them tight.
                    Elements[i].ToString(buffer, i > 0, formatted, context);
                    // The separator goes only between elements and never after the last one.
                    if (i < Elements.Count - 1)
                        buffer.Append(ExpressionParser.DefaultCulture.TextInfo.ListSeparator);
                }
            }

            buffer.Append('}');
        }

        public override object Evaluate(ExpressionContext context)
        {
            if (Elements == null)
                return null;

            var expandedElements = new object[Elements.Count];

            for (int i = 0; i < Elements.Count; i++)
            {
                expandedElements[i] = Elements[i].Evaluate(context);
            }

            return expandedElements;
        }

        public override Ranges.IRange EvaluateAsRange(ExpressionContext context)
        {
            var expandedElements = (object[]) Evaluate(context);
            return new Ranges.SimpleRange(expandedElements);
        }

        /// <summary>
        /// Returns the node unchanged, and its elements are not optimized here.
        /// </summary>
        public override Expression Optimize(ExpressionContext context) => this;

        public override IEnumerable<Expression> GetChildExpressions()
        {
            return Elements;
        }

        /// <summary>
        /// Two null element lists compare equal, and a null list never equals a non-null one;
        /// otherwise elements are compared pairwise, in order, with their own Equals.
        /// </summary>
        private bool Equals(ArrayExpression other) => Elements == null || other.Elements == null ? ReferenceEquals(Elements, other.Elements) : Elements.SequenceEqual(other.Elements);

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            return obj is ArrayExpression && Equals((ArrayExpression)obj);
        }

        /// <summary>
        /// Element hashes are combined in order to match the ordered comparison in Equals, and a
        /// null list hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (Elements is null)
                return 0;

            var hashCode = new HashCode();
            foreach (var element in Elements)
            {
                hashCode.Add(element.GetHashCode());
            }

            return hashCode.ToHashCode();
        }
    }
}
