/*
 * Lexing for the expression language at two levels. Tokenize cuts a template into plain-text
 * LiteralTokens and CommandTokens that hold the text between a start and an end marker.
 * TokenizeCommandParameters then lexes a command's inner text character by character into literal,
 * string and operator tokens, using a small state machine for quoted strings and bracketed
 * identifiers. GobbleLiteralToken flushes the gathered text as a literal before each operator or
 * delimiter, and ParseCommandAttributes reads name="value" pairs from those tokens.
 */
using Contracts.Expressions.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Contracts.Expressions
{
    public static class Tokenizer
    {
        /// <summary>
        /// Lexer mode: outside any delimiter, inside double quotes, or inside square brackets.
        /// </summary>
        public enum TokenState
        {
            Unknown,
            InString,
            InSquareBracketIdentifier
        }

        /// <summary>
        /// An empty buffer emits nothing; otherwise the buffer is emptied and becomes a
        /// VariableLiteralToken if it starts with '$', else a plain LiteralToken.
        /// </summary>
        public static void GobbleLiteralToken(StringBuilder token_data, Queue<Token> tokens, long pos)
        {
            if (token_data.Length == 0)
                return;
            var str = token_data.ToString();
            token_data.Clear();
            if (str[0] == '$')
                tokens.Enqueue(new VariableLiteralToken(str, pos));
            else
                tokens.Enqueue(new LiteralToken(str, pos));
        }

        /// <summary>
        /// Whitespace outside quotes and brackets is dropped without ending the gathered literal,
        /// so "a b" becomes the single literal "ab", while every character inside quotes or
        /// brackets is kept.
        /// </summary>
        public static Queue<Token> TokenizeCommandParameters(string comparison)
        {
            var tokens = new Queue<Token>();

            var gather_data = new StringBuilder();
            TokenState state = TokenState.Unknown;

            for (int position = 0; position < comparison.Length; position++)
            {
                char c = comparison[position];
                if (state != TokenState.Unknown || (c != ' ' && !Char.IsWhiteSpace(c)))
                {
                    // A closing quote emits the gathered text as a StringLiteralToken positioned
                    // at its first character, and an opening quote first flushes any pending
                    // literal. A quote inside a bracketed identifier throws.
                    if (c == '\"')
                    {
                        if (state == TokenState.InString)
                        {
                            state = TokenState.Unknown;
                            tokens.Enqueue(new StringLiteralToken(gather_data.ToString(), position - gather_data.Length));
                            gather_data = new StringBuilder();
                        }
                        else
                        {
                            if (state == TokenState.InSquareBracketIdentifier)
                                throw new Exception("Invalid string literal found!");
                            state = TokenState.InString;

                            GobbleLiteralToken(gather_data, tokens, position);
                        }
                    }
                    else if (state == TokenState.InString || (state == TokenState.InSquareBracketIdentifier && c != ']' && c != '['))
                    {
                        // Inside a string every character is text, brackets included; inside
                        // brackets every character except '[' and ']' is text.
                        gather_data.Append(c);
                    }
                    else if (c == ']')
                    {
                        // A ']' closes a bracketed identifier into a StringLiteralToken, so [my
                        // name] yields the string "my name"; outside brackets it is ordinary text.
                        if (state == TokenState.InSquareBracketIdentifier)
                        {
                            state = TokenState.Unknown;
                            tokens.Enqueue(new StringLiteralToken(gather_data.ToString(), position - gather_data.Length));
                            gather_data = new StringBuilder();
                        }
                        else
                        {
                            if (state == TokenState.InString)
                                throw new Exception("Invalid ] found!");
                            else
                                gather_data.Append(c);
                        }
                    }
                    else if (c == '[')
                    {
                        // Opening a bracket flushes pending text and switches mode; a nested
                        // bracket throws.
                        if (state == TokenState.InSquareBracketIdentifier)
                            throw new Exception("Invalid [ found!");

                        if (state == TokenState.InString)
                            throw new Exception("Invalid [ found!");

                        state = TokenState.InSquareBracketIdentifier;

                        GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));
                    }
                    else if (c == '(')
                    {
                        GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                        tokens.Enqueue(new OperatorToken(Operator.OpenBracket, position));
                    }
                    else if (c == ')')
                    {
                        GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                        tokens.Enqueue(new OperatorToken(Operator.CloseBracket, position));
                    }
                    else if (c == '=')
                    {
                        GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                        tokens.Enqueue(new OperatorToken(Operator.Equals, position));
                    }
                    else if (c == '~')
                    {
                        GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                        tokens.Enqueue(new OperatorToken(Operator.Contains, position));
                    }
                    else if (c == ',')
                    {
                        GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                        tokens.Enqueue(new OperatorToken(Operator.Comma, position));
                    }
                    else if (c == '>')
                    {
                        // Two-character operators look one character ahead and skip it with
                        // position++, so ">=" becomes one GreaterThanOrEqualTo token rather than
                        // GreaterThan followed by Equals.
                        if (position < (comparison.Length - 1) && comparison[position + 1] == '=')
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.GreaterThanOrEqualTo, position));
                            position++;
                        }
                        else
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.GreaterThan, position));
                        }
                    }
                    else if (c == '<')
                    {
                        if (position < (comparison.Length - 1) && comparison[position + 1] == '=')
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.LessThanOrEqualTo, position));
                            position++;
                        }
                        else
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.LessThan, position));
                        }
                    }
                    else if (c == '!')
                    {
                        // '!' becomes NotEquals before '=', DoesntContain before '~', and Not
                        // otherwise.
                        if (position < (comparison.Length - 1) && comparison[position + 1] == '=')
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.NotEquals, position));
                            position++;
                        }
                        else if (position < (comparison.Length - 1) && comparison[position + 1] == '~')
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.DoesntContain, position));
                            position++;
                        }
                        else
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.Not, position));
                        }
                    }
                    else if (c == 'A' || c == 'a')
                    {
                        // AND is recognised, in any letter case, only as a whole word: no letter
                        // or digit before it, "ND" next, then a character that is not a letter or
                        // digit, and at least two characters after "AND". In "x AND y" (length 7),
                        // 'A' is at 2, 2 < 3 holds, "ND" matches and index 5 is a space, so an And
                        // token is emitted; "xand" and "android" stay literal text.
                        if (position != 0 && Char.IsLetterOrDigit(comparison[position-1]))
                        {
                            gather_data.Append(c);
                        }
                        else if (position < comparison.Length -4 && string.Compare(comparison.Substring(position+1, 2), "ND", StringComparison.OrdinalIgnoreCase) == 0 && !Char.IsLetterOrDigit(comparison[position + 3]))
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.And, position));
                            position += 2; //AND is a 3 char keyword. 
                        }
                        else
                        {
                            gather_data.Append(c);
                        }
                    }
                    else if (c == 'O' || c == 'o')
                    {
                        // OR follows the same whole-word rule: nothing or a non-alphanumeric
                        // before it, 'R' next, then a non-alphanumeric, and at least two
                        // characters after "OR". So "a OR b" gives an Or token while "order" stays
                        // text.
                        if (position != 0 && Char.IsLetterOrDigit(comparison[position - 1]))
                        {
                            gather_data.Append(c);
                        }
                        else if (position < comparison.Length - 3 && string.Compare(comparison.Substring(position + 1, 1), "R", StringComparison.OrdinalIgnoreCase) == 0 && !Char.IsLetterOrDigit(comparison[position + 2]))
                        {
                            GobbleLiteralToken(gather_data, tokens, (position - gather_data.Length));

                            tokens.Enqueue(new OperatorToken(Operator.Or, position));
                            position += 1; //Or is a 2 char keyword
                        }
                        else
                        {
                            gather_data.Append(c);
                        }
                    }
                    else
                    {
                        gather_data.Append(c);
                    }
                }
            }

            // Flushes trailing text; an unclosed quote or bracket leaves its contents here as a
            // plain literal rather than a string token.
            GobbleLiteralToken(gather_data, tokens, comparison.Length - gather_data.Length);

            return tokens;
        }

        /// <summary>
        /// Reads name="value" pairs: a literal sets the pending name and the next literal must be a
        /// quoted string giving its value, while '=' tokens are skipped and any other operator
        /// throws. For a="x" b="y" the result maps a to x and b to y; a name with no value at the
        /// end is dropped, and a repeated name keeps its last value.
        /// </summary>
        private static Dictionary<string, string> ParseCommandAttributes(string attribute_text)
        {
            var tokens = TokenizeCommandParameters(attribute_text);
            var parse = new Dictionary<string, string>();
            var current_name = "";
            while (tokens.Count > 0)
            {
                var token = tokens.Dequeue();
                if (token is LiteralToken)
                {
                    if (current_name != "")
                    {
                        if (token is StringLiteralToken)
                        {
                            if (current_name == "")
                                throw new Exception("Unexpected string literal!");
                            parse[current_name] = token.token;
                            current_name = "";
                        }
                        else
                            throw new Exception("Expected a string literal!");
                    }
                    else
                    {
                        current_name = token.token;
                    }
                }
                else if (token is OperatorToken && ((OperatorToken)token).op != Operator.Equals)
                    throw new Exception("Unexpected token" + token.token);
            }

            return parse;
        }

        /// <summary>
        /// Splits the template at each start marker and the next end marker after it. With '{' and
        /// '}' as markers, "a{x}b" gives the literal "a", the command "x" and the literal "b". Text
        /// between two commands, such as "-" in "{x}-{y}", becomes its own literal, and a start
        /// marker with no end keeps the rest of the input, marker included, as a literal.
        /// </summary>
        public static Queue<Token> Tokenize(string data, string command_start, string command_end)
        {
            var commands = new Queue<Token>();

            int pos = data.IndexOf(command_start);
            // Input without a start marker is returned whole as one literal.
            if (pos == -1)
            {
                commands.Enqueue(new LiteralToken(data, 0));
                return commands;
            }
            else if (pos != 0)
                commands.Enqueue(new LiteralToken(data.Substring(0, pos), pos));

            while(pos > -1)
            {
                var term = data.IndexOf(command_end, pos + 1);
                if(term < 0)
                {
                    commands.Enqueue(new LiteralToken(data.Substring(pos), pos));
                    break;
                }

                var cmd = data.Substring(pos+ command_start.Length, (term - pos) - command_end.Length);

                commands.Enqueue(new CommandToken(cmd, pos));
                pos = data.IndexOf(command_start, term+1);

                if (pos == -1)
                {
                    // When the last command ends the input, no empty trailing literal is added.
                    if (term == (data.Length - command_end.Length))
                        break;
                    var str = data.Substring(term + command_end.Length);
                    commands.Enqueue(new LiteralToken(str, term + command_start.Length));
                    break;
                }

                if(pos != (term+1))
                {
                    var str = data.Substring(term + command_start.Length, (pos - term) - command_end.Length);
                    commands.Enqueue(new LiteralToken(str, term + command_start.Length));
                }
            }
            
            return commands;
        }
    }
}
