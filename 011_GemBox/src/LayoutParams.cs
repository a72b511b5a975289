internal sealed class LayoutParams {
    internal partial struct LayoutBounds {
        /// <summary>
        /// Only left, top and width are stored; there is no height.
        /// </summary>
        internal LayoutBounds(ym owner, int left, int top, int width) {
            qam = owner;
            qan = left;
            qao = top;
            qap = width;
        }
    }
}
