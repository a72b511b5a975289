namespace GemBox.Pdf {

internal interface BitmapImageSource : ImageSource3 {
    object GetTag();
    EdgeThickness Crop {
        get;
    }
    GemBox.Drawing.Imaging.BitmapEffects GetEffects();
    System.Nullable<int> GetLevel();
}

} // root.GemBox.Pdf
