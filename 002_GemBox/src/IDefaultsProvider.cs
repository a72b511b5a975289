internal interface IDefaultsProvider
{
System.Nullable<LengthValue> GetDefaultWidth();
System.Nullable<ColorMode> GetDefaultHeight();
/// <summary>
/// Each getter returns null when no default exists, so callers must handle the absent case.
/// </summary>
System.Nullable<SampleFormat> GetDefaultMargin();
}
