/*
 * A cloneable record holding an owner, an index, a version that starts at 1, and a list of names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
internal sealed class MetadataRecord2:CloneableBase
{
    #region Fields of the MetadataRecord2 class
    private ColorValue2 owner;
    private System.Int32 index;
    private UInt16 version=1;
    private IList<string> names=new List<string>();
    #endregion
    #region Constructors of the MetadataRecord2 class
    public MetadataRecord2 ()
    { }
    /// <summary>
    /// Names are copied one by one into this instance's own new list, so adding names to or
    /// removing them from the clone leaves the source's list alone; the owner is assigned as given.
    /// </summary>
    private MetadataRecord2 (MetadataRecord2 source)
    {
        SetVersion(source.Version());
        SetOwner(source.Owner());
        SetIndex(source.Index());
        for (System.Int32 i=0;i<source.Names().Count;i++)
            Names().Add(source.Names()[i]);}
    #endregion
    #region Methods of the MetadataRecord2 class
    public UInt16 Version()
    {
        return version;}
    public void SetVersion(UInt16 value)
    {
        version=value;}
    public ColorValue2 Owner()
    {
        return owner;}
    public void SetOwner(ColorValue2 value)
    {
        owner=value;}
    public System.Int32 Index()
    {
        return index;}
    public void SetIndex(System.Int32 value)
    {
        index=value;}
    public IList<string> Names()
    {
        return names;}
    public void SetNames(IList<string> value)
    {
        names=value;}
    #endregion
    #region Methods of the MetadataRecord2 class implementing CloneableBase
    public CloneableBase Clone()
    {
        // The clone takes this record's version, owner, index and names through the private copy
        // constructor.
        return new MetadataRecord2(this);}
    #endregion
}
