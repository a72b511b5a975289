internal partial struct NameRegistrar<T0> where T0 : IEntity<T0> {
    public NameRegistrar(Collector collector, Node<T0> primary, Node<T0> secondary) {
        this.collector = collector;
        this.primary = primary;
        this.secondary = secondary;
    }
    /// <summary>
    /// Returns false without touching the collector when value is null; otherwise passes value to
    /// collector.aark under name, then under each non-null alias, and returns true.
    /// </summary>
    private bool Register(string value, string name, string alias, string alternateAlias) {
        if (value == null) {
            return false;
        }
        collector.aark(name, value);
        // A null alias is skipped, so value reaches aark one to three times.
        if (alias != null) {
            collector.aark(alias, value);
        }
        if (alternateAlias != null) {
            collector.aark(alternateAlias, value);
        }
        return true;
    }
}
