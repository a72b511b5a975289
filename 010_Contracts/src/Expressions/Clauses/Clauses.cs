/*
 * Text-producing clauses of the expression language: a sequence node, a conditional node, a
 * literal that resolves variables and a condition that calls a named function. Clauses.Print walks
 * its children in order and joins what each prints, IfClause picks one branch by evaluating
 * BooleanClause conditions, and those conditions print their operands through these same clauses.
 * LiteralClause resolves text through the property expression engine when one is set and otherwise
 * substitutes "$name" references from the variable map. Flags on the shared ParserParameters steer
 * each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Contracts.Expressions.Functions;
using Contracts.Expressions.Tokens;

namespace Contracts.Expressions.Clauses
{
    public class Clauses : Clause
    {
        public List<Clause> clauses = new List<Clause>();

        public Clauses(ParserParameters parameters) : base(parameters) { }

        /// <summary>
        /// When only_process_if_conditions is set, non-If children print with an empty map, so only
        /// conditional branches see the caller's variables. With
        /// ThrowExceptionAfterFailedPropMatch, any child that prints empty or whitespace aborts the
        /// whole print, naming the literal text when the child is a LiteralClause and an empty name
        /// otherwise.
        /// </summary>
        public override string Print(Dictionary<string, object> variable_map, bool require_terminators = false)
        {
            var sb = new StringBuilder();

            foreach (var c in clauses)
            {
                if (parameters.only_process_if_conditions && (c is IfClause == false))
                {
                    sb.Append(c.Print(new Dictionary<string, object>()));
                }
                else
                {
                    var val = c.Print(variable_map, require_terminators);
                    if (parameters.ThrowExceptionAfterFailedPropMatch && string.IsNullOrWhiteSpace(val))
                    {
                        var var_name = string.Empty;
                        if (c is LiteralClause tempLiteralClause)
                        {
                            var_name = tempLiteralClause.literal;
                        }
                        throw new ParserException("Unable to resolve variable " + var_name, -1);
                    }
                    sb.Append(val);
                }
            }

            return sb.ToString();
        }

    }

    public class IfClause : Clause
    {
        public Tuple<BooleanClause, Clause> if_clause;
        public List<Tuple<BooleanClause, Clause>> else_if_clauses = new List<Tuple<BooleanClause, Clause>> ();
        public Clauses else_clause;

        public IfClause(ParserParameters parameters) : base(parameters) 
        {
            else_clause = new Clauses(parameters);
        }

        /// <summary>
        /// Conditions are tried in order: the if condition, then each else-if in list order, and
        /// the first true one prints its body. The else branch prints only when it holds clauses,
        /// and if nothing matches the result is empty. if_clause must be set before Print is
        /// called.
        /// </summary>
        public override string Print(Dictionary<string, object> variable_map, bool require_terminators = false)
        {
            if (if_clause.Item1.IsTrue(variable_map))
                return if_clause.Item2.Print(variable_map);
            else
            {
                foreach (var elif in else_if_clauses)
                {
                    if (elif.Item1.IsTrue(variable_map))
                        return elif.Item2.Print(variable_map);
                }
                if (else_clause != null && else_clause.clauses.Count > 0)
                    return else_clause.Print(variable_map);
            }
            return "";
        }
    }

    public class LiteralClause : Clause
    {
        public string literal;

        public LiteralClause(string lit, ParserParameters parameters) : base(parameters)
        {
            literal = lit;
        }

        /// <summary>
        /// When an engine is set and its Process succeeds, the resolved property is formatted with
        /// the UTC-offset preference, passed through the encoder if there is one, then optionally
        /// quoted; a success with no property info prints nothing. Otherwise, and also when no
        /// engine is set, the literal is returned with its "$name" references replaced from the
        /// map.
        /// </summary>
        public override string Print(Dictionary<string, object> variable_map, bool require_terminators = false)
        {
            var line = literal;

            if (parameters.engine != null &&  parameters.engine.Process(variable_map, literal, out var prop_expr_info, parameters.return_blank_after_failed_prop_match, parameters.return_unmodified_tag_if_no_match, require_terminators))
            {
                if (prop_expr_info == null)
                    return "";

                var prn_prefs = new Properties.PrintPreferences { IncludeUtcOffsetForDatetime = parameters?.include_utc_offset_for_datetime ?? false }; 
                var s = prop_expr_info.ToString(prn_prefs);
                if (parameters.encoder != null)
                    s = parameters.encoder(s);

                if (parameters.PrintStringLiteralsInQuotes)
                    return $"\"{s}\"";

                return s;
            }
            else
            {
                //Replace according to variable_map, backwards sorted by name length.
                var name_cpy = variable_map.Keys.ToList();
                // Longest keys come first, with ties broken by string CompareTo, so with keys "id"
                // and "id2" the reference "$id2" is replaced before "$id" could match its prefix
                // and leave a stray "2".
                name_cpy.Sort((str1, str2) =>
                {
                    var l1 = str1.Length;
                    var l2 = str2.Length;

                    if (l1 > l2)
                        return -1;
                    if (l2 > l1)
                        return 1;
                    return str1.CompareTo(str2);
                });
                foreach (var key in name_cpy)
                {
                    var value = "";
                    // Null map values are substituted as an empty string.
                    if (variable_map[key] != null)
                        value = variable_map[key].ToString();
                    
                    if(parameters.PrintStringLiteralsInQuotes)
                        value = $"\"{value}\"";

                    line = line.Replace("$" + key, value);
                }
            }

            return line;
        }
    }

    public class UnaryBooleanClause : BooleanClause
    {
        List<Clause> _parameters;
        string _function;

        public UnaryBooleanClause(string function, List<Clause> clauses, ParserParameters parameters) : base(parameters)
        {
            _parameters = clauses;
            _function = function;
        }

        /// <summary>
        /// Registry shared by all instances and keyed by each function's Name; it is filled on
        /// first use.
        /// </summary>
        static Dictionary<string, CommonFunctions.IExpressionFunction> _known_funcs = new Dictionary<string, CommonFunctions.IExpressionFunction>();

        /// <summary>
        /// Finds each type in the assembly that implements an interface named IExpressionFunction
        /// and registers an instance built with its parameterless constructor; a later type with
        /// the same Name replaces an earlier one. A null assembly is skipped.
        /// </summary>
        private void LoadFuncs(Assembly source_assembly, Dictionary<string, CommonFunctions.IExpressionFunction> functions)
        {
            if (source_assembly == null)
                return;
            var types = source_assembly.GetTypes();
            foreach (var t in from type in types
                              where type.GetInterface("IExpressionFunction") != null
                              select type)
            {
                var ctor = t.GetConstructor(new Type[] { });
                var inst = (CommonFunctions.IExpressionFunction)ctor.Invoke(null);
                _known_funcs[inst.Name] = inst;
            }
        }

        protected override bool DetermineIsTrue(Dictionary<string, object> variable_map)
        {
            CommonFunctions.IExpressionFunction func;
            lock(_known_funcs)
            {
                // Loading runs under the lock, so concurrent first evaluations do not fill the
                // registry twice. The entry assembly loads second, so its functions replace
                // library ones of the same name. Unknown names throw.
                if(_known_funcs.Count == 0)
                {
                    LoadFuncs(this.GetType().Assembly, _known_funcs);
                    LoadFuncs(Assembly.GetEntryAssembly(), _known_funcs);
                }
                if (_known_funcs.ContainsKey(_function) == false)
                    throw new Exception("Unknown function " + _function);
                func = _known_funcs[_function];

            }

            //Run through parameters and fill in any variables.
            List<string> values = new List<string>();
            // Each parameter is printed with the current map, so functions receive strings rather
            // than clauses.
            foreach (var c in _parameters)
                values.Add(c.Print(variable_map));

            // The result counts as true only if its ToString parses as a bool: a boxed true
            // becomes "True" and parses, while null or any other text yields false.
            var val = func.Run(values, variable_map);
            if (val == null)
                return false;
            if (bool.TryParse(val.ToString(), out var res) == false)
                return false;
            return res;
        }
    }
}
