using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Collections.ObjectModel;

namespace External.CalculationEngine.Expressions
{
    /// <summary>
    /// Represents a call of a function with a collection of expression parameters.
    /// </summary>
    internal class FunctionExpression : Expression

    {       
        readonly static IEnumerable<Expression> iEmpytExpression = new Expression[] { };
            
        /// <summary>
        /// Constructs the function expression from function info and a read-only collection of expression parameters.
        /// </summary>
        /// <param name="parameters">Collection of expression parameters.</param>
        /// <param name="functionInfo">info about Function.</param>
        public FunctionExpression(FunctionInfo functionInfo, IList<Expression> parameters)
        {
            if (functionInfo == null)
            {
                throw new ArgumentNullException("functionInfo");
            }
            this.Info = functionInfo;    
            External.CalculationEngine.Expressions.Info.CheckParameters(parameters);
            if (parameters != null)
            {
                // ReadOnlyCollection wraps the given list rather than copying it, so later changes
                // to that list show through Parameters.
                this.Parameters = new ReadOnlyCollection<Expression>(parameters);
            }
        }

        /// <summary>
        /// Gets info about function.
        /// </summary>
        public FunctionInfo Info { get; private set; }

        /// <summary>
        /// Gets a <see cref="T:ReadOnlyCollection&lt;Expression&gt;"/> that contains the expression parameters that the function gets as arguments.
        /// </summary>
        public ReadOnlyCollection<Expression> Parameters { get; private set; }

        /// <summary>
        /// Gets the type of the expression as an <see cref="ExpressionType.Function"/> value.
        /// </summary>
        public sealed override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.Function;
            }
        }

        internal override void ToString(StringBuilder stringBuilder, bool includeSpace)
        {
            if (includeSpace)
            {
                stringBuilder.Append(' ');
            }

            // With null Parameters only the name is written, giving no parentheses. An empty list
            // gives the name followed by "()".
            stringBuilder.Append(Info.Name);

            if (Parameters != null)
            {
                stringBuilder.Append('(');
                for (int i = 0; i < Parameters.Count; i++)
                {
                    // Passing i > 0 puts a space before every argument but the first, after the
                    // separator.
                    Parameters[i].ToString(stringBuilder, i > 0);
                    if (i < Parameters.Count - 1)
                    {
                        // Uses the parser's culture rather than the current one, so the written
                        // text reads back with the same separator.
                        stringBuilder.Append(ExpressionParser.DefaultCulture.TextInfo.ListSeparator);
                    }
                }
                stringBuilder.Append(')');
            }
        }

        /// <summary>
        ///   Returns function result.
        /// </summary>
        /// <returns>The result of function.</returns>
        public override object Evaluate(ExpressionContext context)
        {
            return this.Info.Delegate(this.Parameters, context);
        }

        /// <summary>
        /// Goes down the formula tree and tries to reduce all sub-expressions to <see cref="LiteralExpression"/> as much as possible.
        /// </summary>
        /// <returns>
        ///   Reduced formula expression.
        /// </returns>
        public override Expression Optimize(ExpressionContext context)
        {
            // Try optimizing function parameters as much as possible
            bool allParamsAreLiterals = false;
            // Stays null when Parameters is null, so the rebuilt call also has no parameter list.
            Expression[] optimizedParams = null;
            if (this.Parameters != null)
            {
                // Starts true so that an empty parameter list counts as all-literal: a call
                // written with empty parentheses is evaluated here and folded into a literal. A
                // call with no parameter list never gets this far and is rebuilt instead.
                allParamsAreLiterals = true;
                optimizedParams = new Expression[this.Parameters.Count];
                for (int i = 0; i < this.Parameters.Count; i++)
                {
                    // Every argument is optimized even after a non-literal is found, so the
                    // rebuilt call always keeps its reduced arguments.
                    Expression param = this.Parameters[i].Optimize(context);
                    if (param.ExpressionType != ExpressionType.Literal)
                    {
                        allParamsAreLiterals = false;
                    }
                    optimizedParams[i] = param;
                }
            }

            if (!allParamsAreLiterals)
            {
                return new FunctionExpression(this.Info, optimizedParams);
            }
            else
            {
                // Runs the function once, now, and keeps its result as a constant in place of the
                // call.
                return new LiteralExpression(this.Evaluate(context));
            }
        }

        public override IEnumerable<Expression> GetChildExpressions()
        {
            // Returns an empty sequence instead of null, so tree walkers can enumerate without a
            // check.
            return this.Parameters ?? iEmpytExpression;
        }
        
    }
}
