internal interface IIndexedList : IFormatContainer {
    CodingParameters SetItemAt(int index, CodingParameters value);
    CodingParameters TryReplaceAt(int index, CodingParameters value);
}
