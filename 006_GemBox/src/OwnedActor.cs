abstract internal partial class OwnedActor<TComponent> : Actor where TComponent : Component
{
  protected OwnedActor( TComponent component, Context context) : base(component, context){
    // Keeps the constructor's component as the typed owner, which GetOwner and GetComponent both
    // return.
    SetOwner(component);
  }
  
  public TComponent GetOwner()
  {
    return owner;
  }
  
  void SetOwner( TComponent value)
  {
    owner = value;
  }
  
  /// <summary>
  /// Base-class lookups reach the owner through here.
  /// </summary>
  protected override Component GetComponent()
  {
    return GetOwner();
  }
}
