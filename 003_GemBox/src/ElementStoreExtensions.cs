/// <summary>
/// Stores and retrieves a Properties object in a dictionary keyed by typeof(Properties), held by
/// either an IStyleContext or a Configuration. Get on a Configuration creates and stores a new
/// Properties when none is present. Get on a style context falls back to Get on the object returned
/// by __n8e95ba263ee8cafa4be7b566. Configure takes a Properties from the current one via
/// __n3375621b83427fff279119f0, lets the action change it, and stores it back in place of any
/// earlier entry.
/// </summary>
internal static class ElementStoreExtensions
{
  public static IStyleContext Configure(this IStyleContext context, System.Action<Properties> action)
  {
    var properties = context.Get().__n3375621b83427fff279119f0();
    action.Invoke(properties);
    context.GetProperties()[(object)typeof(Properties)] = (object)properties;
    return context;
  }

  public static void Configure(this Configuration configuration, System.Action<Properties> action)
  {
    var properties = configuration.Get().__n3375621b83427fff279119f0();
    action.Invoke(properties);
    configuration.arjc()[(object)typeof(Properties)] = (object)properties;
  }

  public static IStyleContext Set(this IStyleContext cellXfo, Properties o)
  {
    cellXfo.GetProperties()[(object)typeof(Properties)] = (object)o;
    return cellXfo;
  }

  public static void Set(this Configuration configuration, Properties o)
  {
    configuration.arjc()[(object)typeof(Properties)] = (object)o;
  }

  public static Properties Get(this IStyleContext cellXfo)
  {
    object o;
    if (cellXfo.GetProperties().TryGetValue((object)typeof(Properties), out o))
    {
      // An entry that is not a Properties is ignored, as if it were absent.
      var properties = o as Properties;
      if (properties != null)
        return properties;
    }
    return Get(cellXfo.__n8e95ba263ee8cafa4be7b566());
  }

  public static Properties Get(this Configuration configuration)
  {
    object o;
    if (configuration.arjc().TryGetValue((object)typeof(Properties), out o))
    {
      var properties = o as Properties;
      if (properties != null)
        return properties;
    }
    Properties created = new Properties();
    configuration.arjc()[(object)typeof(Properties)] = (object)created;
    return created;
  }
}
