/*
 * Turns a queue of template tokens into a clause tree, and parses the conditions of if and elseif
 * commands. The list-level Parse walks literal and command tokens and sends each command to the
 * per-command Parse. That method hands if blocks to ParseIfClause, which uses ParseElseIf and the
 * list Parse for its branches. Condition text is tokenized again from the command and built into
 * boolean clauses by ParseComparison, ParseComparisonGroup and ParseComparisonLiteral. All steps
 * consume one shared queue, so each relies on which tokens the previous step left queued, and they
 * share the ParserParameters whose current field names the command in error messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Contracts.Expressions.Clauses;
using Contracts.Expressions.Exceptions;
using Contracts.Expressions.Tokens;

namespace Contracts.Expressions
{
  /// <summary>
  /// Position is a character offset for the failure; most throws below set it one past the end of
  /// the offending token, e.g. a token at 4 with length 3 gives 8.
  /// </summary>
  public class ParserException : Exception
  {
    public ParserException(string message, long position) : base(message)
    {
      this.Position = position;
    }

    public long Position { get; set; }
  }

  /// <summary>
  /// Parse doesn't interpret results.  Just chops up and organizes results.
  /// </summary>
  public static class Parser
  {
    public const string START_TERMINATOR = "{";
    public const string END_TERMINATOR = "}";

    /// <summary>
    /// t is expected to be the token at the head of the queue. The branches differ in whether they
    /// dequeue it: the if branch and the simple parser remove it here, custom parsers receive it
    /// still queued and must consume it themselves, and endif leaves it queued so the caller can
    /// see the end of the block.
    /// </summary>
    public static Clause Parse(CommandToken t, Queue<Token> tokens, ParserParameters parameters)
    {
      string command = t.token;

      // Any command beginning with "if" is an if block; this is checked before the custom parsers,
      // so no parser key can take it over.
      if (command.StartsWith("if"))
      {
        tokens.Dequeue();
        return ParseIfClause(command, tokens, parameters);
      } 

      if (parameters.parsers != null)
      {
        // Keys are matched as prefixes of the command, in the dictionary's enumeration order, and
        // the first match returns.
        foreach (var key in parameters.parsers.Keys)
        {
          if (command.StartsWith(key))
            return parameters.parsers[key](command, tokens, parameters);
        }
      }

      // When a simple parser is set it takes every remaining command, including endif, because
      // endif is only checked after this branch.
      if (parameters.simple_parser != null)
      {
        tokens.Dequeue();
        return parameters.simple_parser(command, tokens, parameters);
      }

      // Returning null without dequeuing marks the end of a block: the list Parse stops on it and
      // the endif token stays queued for the if parser.
      if (command == "endif") return null;

      // Unknown commands pass through as text with their terminators restored, e.g. the command
      // name becomes "{name}" with the default terminators.
      tokens.Dequeue();
      return new LiteralClause(parameters.start_terminator + command + parameters.end_terminator, parameters);
    }

    /// <summary>
    /// Builds a flat clause list until the queue empties or an endif command is reached, leaving
    /// that endif queued. It is used for the top level, for else bodies and for the bracketed
    /// arguments of a unary clause.
    /// </summary>
    public static Clauses.Clauses Parse(Queue<Token> tokens, ParserParameters parameters)
    {
      Clauses.Clauses clauses = new Clauses.Clauses(parameters);  // this is the top level list

      while (tokens.Count > 0)
      {
        Token t = tokens.Peek();

        if (t is LiteralToken)
        {
          t = tokens.Dequeue();
          clauses.clauses.Add(new LiteralClause(t.token, parameters));
        }
        else if (t is CommandToken)
        {
          Clause clause = Parse((CommandToken)t, tokens, parameters);
          if (clause != null)
            clauses.clauses.Add(clause);
          else
            return clauses;  // we return endif token to signal end of block
        }
      }

      return clauses;
    }

    /// <summary>
    /// Parses one comparison term that starts with a literal. The form literal, operator, literal
    /// becomes a CompareClause, and a literal followed by an open bracket becomes a
    /// UnaryBooleanClause over the tokens up to the close bracket.
    /// </summary>
    private static BooleanClause ParseComparisonLiteral(Queue<Token> tokens, ParserParameters parameters)
    {
      Token literal = tokens.Dequeue();
      if (!(literal is LiteralToken))
        throw new Exception("Expected a literal token! Found " + literal.token + " in " + parameters.current);

      if (tokens.Count == 0)
        throw new ParserException("Expected operator token!", literal.Position + literal.token.Length + 1);

      Token operator_token = tokens.Dequeue();
      if (!(operator_token is OperatorToken))
        throw new ParserException("Expected operator token!", literal.Position + literal.token.Length + 1);

      OperatorToken op = (OperatorToken)operator_token;

      // For a form such as name(a, b), comma tokens are dropped and every other token up to the
      // close bracket goes into one queue, which is parsed as a single Clauses entry in
      // clause_list.
      if (op.op == Operator.OpenBracket)
      {
        Queue<Token> sub_token_list = new Queue<Token>();
        List<Clause> clause_list = new List<Clause>();
        while (tokens.Count > 0)
        {
          Token t = tokens.Dequeue();

          if (t is OperatorToken)
          {
            OperatorToken op_t = (OperatorToken)t;

            if (op_t.op == Operator.CloseBracket)
            {
              clause_list.Add(Parse(sub_token_list, parameters));
              return new UnaryBooleanClause(literal.token, clause_list, parameters);
            }
            else if (op_t.op == Operator.Comma)
            {
              // continue
            }
            else
            {
              // error out
              clause_list.Add(Parse(sub_token_list, parameters));

              sub_token_list = new Queue<Token>();
              // Any operator inside the brackets other than a comma or the close bracket is an
              // error.
              throw new ParserException("Expected a , operator!", op_t.Position + op_t.token.Length + 1);
            }
          }
          else
          {
            sub_token_list.Enqueue(t);
          }
        }

        // If the tokens run out before a close bracket, the error points after the last collected
        // argument token, or at the open bracket when none were collected.
        long pos = operator_token.Position;
        if (sub_token_list.Any())
        {
          Token last = sub_token_list.Last();
          pos = last.Position + last.token.Length + 1;
        }

        throw new ParserException("Invalid unary clause definition! Expected closing bracket!", pos);
      }

      // The right operand must be a literal; this error points at the operator's start.
      Token t2 = tokens.Dequeue();
      if (!(t2 is LiteralToken))
        throw new ParserException("Expected a literal token!  Found " + t2.token + " in " + parameters.current, operator_token.Position);

      return new CompareClause(new LiteralClause(literal.token, parameters), new LiteralClause(t2.token, parameters), op.op, parameters);
    }

    /// <summary>
    /// Tokenizes condition text and parses it outside any group. full_command is stored in
    /// parameters.current before parsing because every later error message in this parse quotes it;
    /// the value stays on the shared parameters afterwards.
    /// </summary>
    public static BooleanClause TokenizeAndParseComparison(string comparison, string full_command, ParserParameters parameters)
    {
      Queue<Token> tokens = Tokenizer.TokenizeCommandParameters(comparison);
      parameters.current = full_command;

      return ParseComparison(tokens, false, parameters);
    }

    /// <summary>
    /// Parses "( ... )". The inner ParseComparison runs with in_group true, so it stops at the
    /// close bracket without consuming it, and this method then dequeues and checks that bracket.
    /// </summary>
    private static BooleanClause ParseComparisonGroup(Queue<Token> tokens, ParserParameters parameters)
    {
      OperatorToken open_bracket = tokens.Dequeue() as OperatorToken;
      if (open_bracket == null || open_bracket.op != Operator.OpenBracket)
        throw new Exception("Expected open bracket!");

      BooleanClause grouped_comparison = ParseComparison(tokens, true, parameters);

      if (tokens.Count == 0)
        throw new ParserException("Matching close bracket not found in " + parameters.current + "!", open_bracket.Position + open_bracket.token.Length + 1);

      OperatorToken close_bracket = tokens.Dequeue() as OperatorToken;

      if (close_bracket == null || close_bracket.op != Operator.CloseBracket)
      {
        // When a non-operator token stands where the bracket should be, the error points at the
        // end of the current command text.
        long pos = close_bracket == null ? parameters.current.Length : close_bracket.Position + close_bracket.token.Length + 1;

        throw new ParserException("Matching close bracket not found in " + parameters.current + "!", pos);
      }

      return grouped_comparison;
    }

    /// <summary>
    /// Only the first token of each call may be an open bracket or Not; later operators must be
    /// And, Or, or the close bracket inside a group. And and Or take the last parsed term as the
    /// left side and parse all remaining tokens recursively as the right side. Chains therefore
    /// group to the right with no precedence: terms a and b or c become AND(a, OR(b, c)).
    /// </summary>
    private static BooleanClause ParseComparison(Queue<Token> tokens, bool in_group, ParserParameters parameters)
    {
      List<BooleanClause> comparisons = new List<BooleanClause>();

      bool is_first_clause = true;
      // A Not at the start of a call is held here and applied to the next term parsed through its
      // is_not flag.
      bool next_clause_is_not = false;

      while (tokens.Count > 0)
      {
        Token t = tokens.Peek();

        if (t is LiteralToken)
        {
          BooleanClause clause = ParseComparisonLiteral(tokens, parameters);
          clause.is_not = next_clause_is_not;
          next_clause_is_not = false;
          comparisons.Add(clause);
        }
        else if (t is OperatorToken)
        {
          OperatorToken op = (OperatorToken)t;

          // Groups and Not are accepted only as the first token of a call. Because And and Or
          // recurse into a new call, they are also accepted right after each And or Or.
          if (is_first_clause)
          {
            if (op.op == Operator.OpenBracket)
            {
              BooleanClause grouped_comparison = ParseComparisonGroup(tokens, parameters);
              grouped_comparison.is_not = next_clause_is_not;
              next_clause_is_not = false;
              comparisons.Add(grouped_comparison);
            }
            else if (op.op == Operator.Not)
            {
              next_clause_is_not = true;
              tokens.Dequeue();
            }
            else
              throw new ParserException("Unexpected operator " + t.token + " in comparison " + parameters.current, t.Position + t.token.Length + 1);
            is_first_clause = false;
            continue;
          }

          // Inside a group the close bracket stays queued: ParseComparisonGroup consumes it, and
          // callers higher in the And/Or recursion see it next and return as well.
          if (op.op == Operator.CloseBracket)
          {
            if (!in_group)
              throw new ParserException("Unexpected close bracket in comparison " + parameters.current + "!", op.Position + op.token.Length + 1);

            return new BooleanClauses(comparisons, parameters);
          }
          else if (op.op == Operator.And)
          {
            // In this case, the previous comparison term and the next term are in an AND operation, 
            // so they both have to be tied together.

            tokens.Dequeue();

            // The last term is taken out of the list and replaced by the combined clause, so a
            // whole And/Or chain occupies one list entry.
            BooleanClause left = comparisons[comparisons.Count - 1];
            comparisons.Remove(left);
            left.is_not |= next_clause_is_not;
            next_clause_is_not = false;

            BooleanOperatorClause and = new BooleanOperatorClause(left, BooleanOperatorType.AND, ParseComparison(tokens, in_group, parameters), parameters);
            comparisons.Add(and);
          }
          else if (op.op == Operator.Or)
          {
            // In this case, the previous comparison term and the next term are in an OR operation, 
            // so they both have to be tied together.

            tokens.Dequeue();

            BooleanClause left = comparisons[comparisons.Count - 1];
            comparisons.Remove(left);
            left.is_not |= next_clause_is_not;
            next_clause_is_not = false;

            BooleanOperatorClause or = new BooleanOperatorClause(left, BooleanOperatorType.OR, ParseComparison(tokens, in_group, parameters), parameters);
            comparisons.Add(or);
          }
          else
            throw new ParserException("Unexpected operator " + op.token + " in comparison " + parameters.current, op.Position + op.token.Length + 1);
        }
        else
          throw new ParserException("Unexpected token " + t.token + " in comparison " + parameters.current, t.Position + t.token.Length + 1);
        is_first_clause = false;
      }

      return new BooleanClauses(comparisons, parameters);
    }

    /// <summary>
    /// The command is expected to be "if", one separator and the condition, so Substring(3) drops
    /// those three characters. Body literals go into sub_ifg, elseif and else commands attach their
    /// branches, and endif returns the clause. Running out of tokens returns whatever has been
    /// collected so far.
    /// </summary>
    private static IfClause ParseIfClause(string full_if_command, Queue<Token> tokens, ParserParameters parameters)
    {
      // Grab the comparition statement and get rid of if (e.g.: if_expression == "New Backpack Capacity : {new_bp_capacity}")

      if (full_if_command.Length < 4)
        throw new Exception("Missing conditional from if command");

      string if_command = full_if_command.Substring(3);

      // The decoder rewrites only the condition text before tokenizing; error messages still quote
      // the undecoded full command.
      if (parameters.decoder != null)
        if_command = parameters.decoder(if_command);

      BooleanClause if_clause = TokenizeAndParseComparison(if_command, full_if_command, parameters);

      IfClause ic = new IfClause(parameters);
      Clauses.Clauses sub_ifg = new Clauses.Clauses(parameters);

      ic.if_clause = new Tuple<BooleanClause, Clause>(if_clause, sub_ifg);

      while (tokens.Count > 0)
      {
        Token t = tokens.Dequeue();

        if (t is LiteralToken)
        {
          sub_ifg.clauses.Add(new LiteralClause(t.token, parameters));
        }
        else if (t is CommandToken)
        {
          // Commands are matched by prefix, so elseif must be tested before else, since "elseif"
          // also starts with "else".
          if (t.token.StartsWith("endif"))
          {
            return ic;
          }
          else if (t.token.StartsWith("elseif"))
          {
            ic.else_if_clauses.Add(ParseElseIf(t.token, tokens, parameters));
          }
          else if (t.token.StartsWith("else"))
          {
            // The list Parse stops at endif and leaves it queued, so the next pass of this loop
            // dequeues that endif and returns.
            ic.else_clause = Parse(tokens, parameters);
          }
          else if (parameters.allow_variables_inside_if_statements && parameters.only_process_if_conditions)
          {
            // Other commands in the if body are not parsed. With both flags set they are kept as
            // literal text wrapped in terminators; otherwise they are rejected.
            sub_ifg.clauses.Add(new LiteralClause(parameters.start_terminator + t.token + parameters.end_terminator, parameters));
          }
          else
            throw new ParserException("Invalid command token " + t.token + " found in " + full_if_command, t.Position + t.token.Length + 1);
        }
      }

      return ic;
    }

    /// <summary>
    /// Reads key="value" pairs from attribute text, e.g. a="1" b="2" gives a→1 and b→2. A plain
    /// literal becomes the pending key, and the next literal must be a string literal that supplies
    /// its value. Equals operators are skipped, so the = is optional, while other operators throw.
    /// A repeated key keeps its last value, and a key with no value after it is dropped.
    /// </summary>
    public static Dictionary<string, string> ParseCommandAttributes(string attribute_text)
    {
      Queue<Token> attribute_tokens = Tokenizer.TokenizeCommandParameters(attribute_text);

      Dictionary<string, string> retval = new Dictionary<string, string>();

      string current_key = "";

      while (attribute_tokens.Count > 0)
      {
        Token t = attribute_tokens.Dequeue();

        if (t is LiteralToken)
        {
          if (current_key != "")
          {
            if (t is StringLiteralToken)
            {
              if (current_key == "")
                throw new ParserException("Unexpected string literal!", t.Position + t.token.Length + 1);

              retval[current_key] = t.token;
              current_key = "";
            }
            else
              throw new ParserException("Expected a string literal!", t.Position + t.token.Length + 1);
          }
          else
            current_key = t.token;
        }
        else if (t is OperatorToken)
        {
          if (((OperatorToken)t).op != Operator.Equals)
            throw new ParserException("Unexpected token" + t.token, t.Position + t.token.Length + 1);
        }
      }

      return retval;
    }

    /// <summary>
    /// Substring(7) drops "elseif" and one separator. The body collects literals and parsed
    /// commands until an else, elseif or endif command, which is left queued for ParseIfClause.
    /// Unlike the if body, commands here go through the per-command Parse, so nested if blocks are
    /// parsed.
    /// </summary>
    private static Tuple<BooleanClause, Clause> ParseElseIf(string command, Queue<Token> tokens, ParserParameters parameters)
    {
      // Grab the comparition statement and get rid of if (e.g.: if_expression == "New Backpack Capacity : {new_bp_capacity}")

      if (command.Length < 7)
        throw new Exception("Missing conditional from if command");

      string if_command = command.Substring(7);

      BooleanClause if_clause = TokenizeAndParseComparison(if_command, command, parameters);
      Clauses.Clauses else_if_clause = new Clauses.Clauses(parameters);
      while (tokens.Count > 0 && !(tokens.Peek() is CommandToken && (tokens.Peek().token.StartsWith("else") || tokens.Peek().token.StartsWith("endif"))))
      {
        if (tokens.Peek() is LiteralToken)
          else_if_clause.clauses.Add(new LiteralClause(tokens.Dequeue().token, parameters));
        else
          else_if_clause.clauses.Add(Parse((CommandToken)tokens.Peek(), tokens, parameters));
      }

      return new Tuple<BooleanClause, Clause>(if_clause, else_if_clause);
    }

    /// <summary>
    /// Returns true only for text that starts with the start terminator, ends with the end
    /// terminator and contains neither in between: "{name}" and "{}" give true, while "{a}{b}" and
    /// "x{a}" give false.
    /// </summary>
    public static bool IsSinglePartExpression(string input)
    {
      // Must not be empty and must have a '{' character at the beginning and an '}' character 
      // at the end.

      if (string.IsNullOrEmpty(input))
        return false;

      if (!input.StartsWith(START_TERMINATOR) || !input.EndsWith(END_TERMINATOR))
        return false;

      // Now, we need to go through the string and remove those characters.
      // There should not be any more of them in the string.

      string reduced_string = input.Substring(START_TERMINATOR.Length, input.Length - START_TERMINATOR.Length - END_TERMINATOR.Length);

      return !(reduced_string.Contains(START_TERMINATOR) || reduced_string.Contains(END_TERMINATOR));
    }
  }
}
