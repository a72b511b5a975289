internal sealed partial class ConfigRecord : PrefixedRecord<ConfigRecord>
{
    public ConfigRecord() : base(configKey)
    {
    }

    static ConfigRecord()
    {
        configKey = new clp<ushort>.clw(Resources.apvr(-77370453), 5);
        // Timeout and max length share one resource string with different numbers; enabledFlag is
        // built by cma from a string alone.
        timeoutMs = new clp<uint>.clr(Resources.apvr(-77117052), 2000u);
        maxLength = new clp<ushort>.clw(Resources.apvr(-77117052), 64);
        enabledFlag = new clp<uint>.cma(Resources.apvr(-77116982));
    }
}
