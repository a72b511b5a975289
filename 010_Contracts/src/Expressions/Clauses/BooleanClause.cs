/*
 * Boolean conditions for the expression language: each clause type computes a raw truth value in
 * DetermineIsTrue, and the shared IsTrue wrapper adjusts print settings and applies negation.
 * Composite clauses call IsTrue on their children, so every nested level gets the same treatment.
 * All clauses change the one ParserParameters object they share, and each setting they touch is
 * restored in a finally block so later printing sees the values it had before.
 */
using System;
using System.Collections.Generic;

namespace Contracts.Expressions.Clauses
{
    public abstract class BooleanClause : Clause
    {
        /// <summary>
        /// When set, IsTrue returns the opposite of what DetermineIsTrue computed.
        /// </summary>
        public bool is_not;

        protected abstract bool DetermineIsTrue(Dictionary<string, object> variable_map);

        public BooleanClause(ParserParameters parameters) : base(parameters) { }   
        
        /// <summary>
        /// Entry point for every evaluation, nested ones included. During a pre-parse pass it
        /// forces string literals to print in quotes, and the finally block puts the previous flag
        /// back even when DetermineIsTrue throws.
        /// </summary>
        public bool IsTrue(Dictionary<string, object>variable_map)
        {
            var original_p_setting = parameters.PrintStringLiteralsInQuotes;
            try
            {
                if (parameters.IsPreParse)
                    parameters.PrintStringLiteralsInQuotes = true;
                var res = DetermineIsTrue(variable_map);
                return is_not ? !res : res;
            }
            finally
            {
                parameters.PrintStringLiteralsInQuotes = original_p_setting;
            }
        }

        /// <summary>
        /// Conditions print no text of their own; a subclass that must emit output overrides this.
        /// </summary>
        public override string Print(Dictionary<string, object> variable_map, bool require_terminators = false)
        {
            return "";
        }
    }

    /// <summary>
    /// This construct is for && (AND)
    /// </summary>
    public class BooleanClauses : BooleanClause
    {
        List<BooleanClause> _c;

        public BooleanClauses(List<BooleanClause> c, ParserParameters parameters) : base(parameters)
        {
            _c = c;
        }

        public IEnumerable<BooleanClause> Clauses { get { return _c; } }

        /// <summary>
        /// Logical AND over the list: it stops at the first false child, and an empty list yields
        /// true.
        /// </summary>
        protected override bool DetermineIsTrue(Dictionary<string, object> variable_map)
        {
            foreach (var c in _c)
                if (c.IsTrue(variable_map) == false)
                    return false;
            return true;
        }
    }

    /// <summary>
    /// This clause is for AND and OR expressions.
    /// </summary>
    public class BooleanOperatorClause : BooleanClause
    {
        BooleanOperatorType _op_type;
        BooleanClause _clause_1;
        BooleanClause _clause_2;

        public BooleanOperatorClause(BooleanClause clause_1, BooleanOperatorType op_type, BooleanClause clause_2, ParserParameters parameters) : base(parameters)
        {
            _op_type = op_type;
            _clause_1 = clause_1;
            _clause_2 = clause_2;
        }

        public Clause Left { get { return _clause_1; } }

        public Clause Right { get { return _clause_2; } }

        public bool IsOr => _op_type == BooleanOperatorType.OR;

        /// <summary>
        /// Both sides are evaluated before the operator is checked, so the right side runs, and can
        /// throw, even when the left already decides the result. Any operator other than AND is
        /// treated as OR.
        /// </summary>
        protected override bool DetermineIsTrue(Dictionary<string, object> variable_map)
        {
            var one = _clause_1.IsTrue(variable_map);
            var two = _clause_2.IsTrue(variable_map);

            if (_op_type == BooleanOperatorType.AND)
                return one && two;
            return (one || two);
        }
    }

    public class CompareClause : BooleanClause
    {
        Tokens.Operator _op;
        Clause _operand1;
        Clause _operand2;

        /// <summary>
        /// Clauses that Print emits in place of the comparison itself; the list starts empty, so
        /// Print returns an empty string until something is added.
        /// </summary>
        public Clauses on_comparison;

        public CompareClause(Clause op1, Clause op2, Tokens.Operator compare_op, ParserParameters parameters) : base(parameters)
        {
            _operand1 = op1;
            _operand2 = op2;
            _op = compare_op;
            on_comparison = new Clauses(parameters);
        }

        public Clause Operand1 { get { return _operand1; } }
        public Clause Operand2 { get { return _operand2; } }

        public Tokens.Operator Operator { get { return _op; } }

        /// <summary>
        /// Operands are rendered to plain text with the encoder removed and quoting off, then
        /// compared as strings ignoring case, so "ABC" equals "abc". Only Equals and NotEquals are
        /// accepted; any other operator throws.
        /// </summary>
        protected override bool DetermineIsTrue(Dictionary<string, object> variable_map)
        {
            //When doing the context + comparison, its important that we not apply any TransForms to individual pieces, only to the whole. 
            var orig_encoder = parameters.encoder;
            parameters.encoder = null;
            string print_op1;
            string print_op2;
            var orig_print_string_lit = parameters.PrintStringLiteralsInQuotes;
            try
            {
                parameters.PrintStringLiteralsInQuotes = false;
                print_op1 = _operand1.Print(variable_map);
                print_op2 = _operand2.Print(variable_map);
            }
            finally
            {
                // Restored in finally so an operand that throws cannot leave the shared parameters
                // without their encoder or with quoting switched off.
                parameters.encoder = orig_encoder;
                parameters.PrintStringLiteralsInQuotes = orig_print_string_lit;
            }
            switch (_op)
            {
                case Tokens.Operator.Equals:
                    return string.Compare(print_op1, print_op2, true) == 0;
                case Tokens.Operator.NotEquals:
                    return string.Compare(print_op1, print_op2, true) != 0;
                default:
                    throw new Exception("Invalid op! for boolean operator clause DetermineIsTrue");

            }
        }

        public override string Print(Dictionary<string, object> variable_map, bool require_terminators = false)
        {
            return on_comparison.Print(variable_map);
        }
    }
}
