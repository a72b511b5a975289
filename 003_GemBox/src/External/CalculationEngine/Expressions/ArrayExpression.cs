using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace External.CalculationEngine.Expressions
{
    /// <summary>
    /// Array literal in a formula; prints inside braces and evaluates to an object array with one
    /// value per element, in element order.
    /// </summary>
    internal sealed class ArrayExpression : Expression
    {
        ReadOnlyCollection<Expression> elements;

        public ArrayExpression(IList<Expression> elements)
        {
            if (elements != null)
            {
                // The collection wraps the caller's list rather than copying it, so later changes
                // to that list show through Elements.
                this.elements = new ReadOnlyCollection<Expression>(elements);
            }
        }

        public ReadOnlyCollection<Expression> Elements
        {
            get {return this.elements;}
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.Array;
            }
        }

        internal override void ToString(StringBuilder outputBuilder, bool includeWhitespaceInFormat)
        {
            if (includeWhitespaceInFormat)
            {
                outputBuilder.Append(' ');
            }

            // Text begins with an opening curly bracket {.
            outputBuilder.Append('{');

            // Note that element can be null in some cases.
            if (this.Elements != null)
            {
                // Elements are separated by the parser's default culture list separator.
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    // Passing i > 0 lets each element after the first print its own leading space
                    // when whitespace is wanted, so the first sits right after the brace.
                    this.Elements[i].ToString(outputBuilder, i > 0);
                    if (i < this.Elements.Count - 1)
                        outputBuilder.Append(ExpressionParser.DefaultCulture.TextInfo.ListSeparator);
                }
            }

            // Text ends with a closing curly bracket }.
            outputBuilder.Append('}');
        }

        public override object Evaluate(ExpressionContext expressionContext)
        {
            // Note that 'Elements' can be null in some cases.
            if (this.Elements == null)
            {
                // A null element list evaluates to null, not to an empty array; an empty list
                // gives a zero-length array.
                return null;
            }

            var values = new object[this.Elements.Count];
            for (int i = 0; i < this.Elements.Count; i++)
            {
                values[i] = this.Elements[i].Evaluate(expressionContext);
            }

            return values;
        }

        public override Expression Optimize(ExpressionContext expressionContext)
        {
            // Currently, no optimizations are implemented, so we simply return itself.
            return this;
        }

        public override IEnumerable<Expression> GetChildExpressions()
        {
            // Yields null when the array was built from a null list.
            return Elements;
        }
    }
}
