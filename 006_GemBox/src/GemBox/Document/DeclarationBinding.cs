/*
 * Holds a fixed expression, symbol and type reference plus one mutable flag, and joins walker
 * traversal by double dispatch. It adds zero weight to the walk and never passes a filter.
 */
namespace GemBox.Document
{
    using System.Runtime.CompilerServices;

    internal sealed class DeclarationBinding : Binding
    {
        private readonly Expression expression;
        private readonly Symbol symbol;
        private readonly TypeRef typeRef;
        /// <summary>
        /// The only mutable state. It starts false and changes only through SetFlagged.
        /// </summary>
        private bool isFlagged;

        public DeclarationBinding(Expression expression, Symbol symbol, TypeRef typeRef, Annotation annotation = null)
        {
            this.expression = expression;
            this.symbol = symbol;
            this.typeRef = typeRef;
            // The annotation goes to the base class setter rather than a field here, and is null
            // when the caller omits it.
            this.SetAnnotation(annotation);
        }

        public Expression GetExpression()
        {
            return this.expression;
        }

        public Symbol GetSymbol()
        {
            return this.symbol;
        }

        public TypeRef GetTypeRef()
        {
            return this.typeRef;
        }

        public bool IsFlagged()
        {
            return this.isFlagged;
        }

        public void SetFlagged(bool isFlagged)
        {
            this.isFlagged = isFlagged;
        }

        #region Walker overrides

        public override Walker.Outcome AcceptWalker(Walker walker)
        {
            // The walker's overload for DeclarationBinding is selected at compile time, and its
            // outcome is returned unchanged.
            return walker.Visit(this);
        }

        public override void AcceptWalkerWithContext(Walker walker, Context context)
        {
            walker.Visit(context, this);
        }

        public override double GetWeight(Walker walker)
        {
            // Always zero, whichever walker asks.
            return 0;
        }

        #endregion

        #region Filter overrides

        public override bool AcceptFilter(Filter filter)
        {
            // Rejects every filter, whatever its settings.
            return false;
        }

        #endregion
    }
}
