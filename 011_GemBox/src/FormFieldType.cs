/// <summary>
/// Lists form field types, each tagged with a short CMapInfo name such as "Btn", "Tx" or "Sig".
/// </summary>
internal enum FormFieldType
{
    [CMapInfo(null, false)]
    None = 0,
    [CMapInfo("Btn", false)]
    Button = 1,
    [CMapInfo("Tx", false)]
    Text = 2,
    [CMapInfo("Ch", false)]
    Choice = 3,
    [CMapInfo("Sig", false)]
    Signature = 4,
}
