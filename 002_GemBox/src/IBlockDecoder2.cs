internal interface IBlockDecoder2 : IValidatable {
    ValueBase DecodeBlock(int offset, int count, byte[] buffer);
    ArrayStorage CreateWrapper(object value);
}
