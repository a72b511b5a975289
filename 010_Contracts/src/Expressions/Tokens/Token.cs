/*
 * Token types produced by the tokenizer: each carries its text and its position in the input, and
 * the subclass records the kind, with variable and quoted-string tokens as special literals.
 */
namespace Contracts.Expressions.Tokens
{
    public class Token
    {
        public string token;
        public Token(string t, long position)
        {
            token = t;
            this.Position = position;
        }
        public long Position { get; private set; }

    }

    public class LiteralToken : Token
    {
        public LiteralToken(string t, long position) : base(t, position) { }
    }

    public class VariableLiteralToken : LiteralToken
    {
        public VariableLiteralToken(string t, long position) : base(t, position) { }
    }

    public class StringLiteralToken : LiteralToken
    {
        public StringLiteralToken(string t, long position) : base(t, position) { }
    }

    public class CommandToken : Token
    {
        public CommandToken(string t, long position) : base(t, position) { }
    }

    public class OperatorToken : Token
    {
        public Operator op;
        /// <summary>
        /// An operator token's text is its enum name, such as "Equals", and error messages show
        /// that name.
        /// </summary>
        public OperatorToken(Operator op, long position) : base(op.ToString(), position)
        {
            this.op = op;
        }

    }

}
