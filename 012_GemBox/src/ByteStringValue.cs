/*
 * Exposes a string value with the Exif Byte data type, and both its text and its boxed value come
 * from the same getter. Assignment tries the base type first; if that fails, a byte array is
 * decoded with TextEncodingHelper.DefaultEncoding.
 */
using System;

internal sealed class ByteStringValue : ValueBase<string> {
public ByteStringValue(ValueSeries<string> metaItem) : base(metaItem) {
}
public ByteStringValue(ValueSource field) : base(field) {
}
private ByteStringValue(ByteStringValue value) : base(value) {
}
public override ExifDataType __n5c823e16faed35d9e056b4b6() => ExifDataType.Byte;

protected override string GetTextValue() => __n06d97ed39e23cd8443033bed();

public override object GetBoxedValue() => __n06d97ed39e23cd8443033bed();

public override bool TryAssign(object value) {
if (base.TryAssign(value))
return true;
if (value is byte[] bytes) {
__ne0572316f911211fc5152115(TextEncodingHelper.DefaultEncoding.GetString(bytes));
return true;
}
return false;
}

public override CloneableValue Clone() => new ByteStringValue(this);
}
