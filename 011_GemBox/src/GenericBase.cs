internal abstract partial class GenericBase<T> : Entity where T : GenericBase<T> {
    protected GenericBase() {
    }

    /// <summary>
    /// Returns lui only when it is neither null nor the shared Sentinel.idv marker; both of those
    /// cases yield null, because T is always a class type.
    /// </summary>
    public T GetOwner() {
        if ((object)lui != null && (object)lui != (object)Sentinel.idv) {
            return lui;
        }
        return default(T);
    }

    /// <summary>
    /// Uses the same rule as GetOwner, applied to luj.
    /// </summary>
    public T GetTarget() {
        if ((object)luj != null && (object)luj != (object)Sentinel.idv) {
            return luj;
        }
        return default(T);
    }
}
