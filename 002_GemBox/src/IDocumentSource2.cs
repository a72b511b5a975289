internal interface IDocumentSource2
{
PdfOperator GetMetadata();
CompatibilityLevel GetColorSpace();
int GetObjectCount();
NamedReference GetObject(PdfOperandList operands);
void WriteObject(PdfOperandList operands, IPdfContentWriter writer);
}
