internal readonly partial struct GradientStop {
    
    /// <summary>
    /// Stores the offset and brush as given; neither is checked or clamped here.
    /// </summary>
    public GradientStop(float offset, in Brush2 color) {
        this.offset = offset;
        this.color = color;
    }
    
    public float GetOffset() {
        return this.offset;
    }
    
    public Brush2 GetColor() {
        return this.color;
    }
}
