internal interface IKeyedEntry : global::System.IEquatable<IKeyedEntry>
{
    FontFace3 GetKey();
    bool IsEmpty();
}
