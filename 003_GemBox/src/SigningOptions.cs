
internal interface SigningOptions {
    string GetTitle();
    
    string GetAuthor();
    
    DocumentPermissions GetCreationDate();
    
    ExternalSigner GetLanguage();
    
    SignatureFlags GetConformance();
    
    System.Nullable<PdfVersion> GetModificationDate();
}
