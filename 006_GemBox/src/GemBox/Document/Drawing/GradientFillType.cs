namespace GemBox.Document.Drawing {
    /// <summary>
    /// Specifies the type of gradient fill.
    /// </summary>
    public enum GradientFillType {
        
        /// <summary>
        /// Linear
        /// </summary>
        Linear,
        
        /// <summary>
        /// Radial
        /// </summary>
        Radial,
        
        /// <summary>
        /// Rectangular
        /// </summary>
        Rectangular,
        
        /// <summary>
        /// Path
        /// </summary>
        Path,
    }
}
