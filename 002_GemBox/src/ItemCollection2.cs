internal interface ItemCollection2 : ItemSource {
    FormattedText2 Format(ShapingContext context, System.Globalization.CultureInfo provider);
    void Format(ShapingContext context);
}
