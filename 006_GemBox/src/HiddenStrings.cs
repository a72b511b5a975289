// Hidden-string lookups in the shape their callers use: the string resources are not part of this source, so each lookup throws.
using System;

internal static class HiddenStrings
{
    internal static Exception Missing(int id) =>
        new InvalidOperationException("String " + id + " is kept in a string resource that is not part of this source.");
}

internal static class ResourceStrings
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);

    internal static string dho(int id) => throw HiddenStrings.Missing(id);

    internal static string hug(int id) => throw HiddenStrings.Missing(id);

    internal static string lxb(int id) => throw HiddenStrings.Missing(id);

    internal static string tgs(int id) => throw HiddenStrings.Missing(id);
}

internal static class StringTable
{
    internal static string Get(int id) => throw HiddenStrings.Missing(id);

    internal static string GetString(int id) => throw HiddenStrings.Missing(id);

    internal static string ajnl(int id) => throw HiddenStrings.Missing(id);

    internal static string bdhz(int id) => throw HiddenStrings.Missing(id);

    internal static string bhao(int id) => throw HiddenStrings.Missing(id);

    internal static string bmyr(int id) => throw HiddenStrings.Missing(id);

    internal static string mem(int id) => throw HiddenStrings.Missing(id);

    internal static string umu(int id) => throw HiddenStrings.Missing(id);
}

internal static class StringResources
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);

    internal static string axeq(int id) => throw HiddenStrings.Missing(id);

    internal static string bkga(int id) => throw HiddenStrings.Missing(id);
}

internal static class ExceptionMessages
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);
}

internal static class dz
{
    internal static string icq(int id) => throw HiddenStrings.Missing(id);
}

internal static class bd
{
    internal static string cdl(int id) => throw HiddenStrings.Missing(id);
}

internal static class StringLookup
{
    internal static string Get(int id) => throw HiddenStrings.Missing(id);

    internal static string bglk(int id) => throw HiddenStrings.Missing(id);
}

internal static class Resources
{
    internal static string bkga(int id) => throw HiddenStrings.Missing(id);
}

internal static class eyp
{
    internal static string axyy(int id) => throw HiddenStrings.Missing(id);
}

internal static class StringDecoder
{
    internal static string Decode(int id) => throw HiddenStrings.Missing(id);

    internal static string advv(int id) => throw HiddenStrings.Missing(id);

    internal static string aswg(int id) => throw HiddenStrings.Missing(id);
}

internal static class gck
{
    internal static string auiz(int id) => throw HiddenStrings.Missing(id);
}

internal static class fjr
{
    internal static string apuq(int id) => throw HiddenStrings.Missing(id);
}

internal static class crx
{
    internal static string abxd(int id) => throw HiddenStrings.Missing(id);
}

internal static class bmh
{
    internal static string tzi(int id) => throw HiddenStrings.Missing(id);
}

internal static class blj
{
    internal static string uej(int id) => throw HiddenStrings.Missing(id);
}

internal static class bjt
{
    internal static string twj(int id) => throw HiddenStrings.Missing(id);
}

internal static class bih
{
    internal static string ucr(int id) => throw HiddenStrings.Missing(id);
}

internal static class StringResolver
{
    internal static string Resolve(int id) => throw HiddenStrings.Missing(id);

    internal static string aphn(int id) => throw HiddenStrings.Missing(id);

    internal static string atqe(int id) => throw HiddenStrings.Missing(id);
}

internal static class TraceMessages
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);
}

internal static class zl
{
    internal static string htx(int id) => throw HiddenStrings.Missing(id);
}

internal static class wg
{
    internal static string fho(int id) => throw HiddenStrings.Missing(id);
}

internal static class azb
{
    internal static string qnp(int id) => throw HiddenStrings.Missing(id);
}

internal static class awd
{
    internal static string nat(int id) => throw HiddenStrings.Missing(id);
}

internal static class arp
{
    internal static string nck(int id) => throw HiddenStrings.Missing(id);
}

internal static class aon
{
    internal static string nrh(int id) => throw HiddenStrings.Missing(id);
}

internal static class abv
{
    internal static string jgo(int id) => throw HiddenStrings.Missing(id);
}

internal static class TextLookup
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);
}

internal static class Messages
{
    internal static string Get(int id) => throw HiddenStrings.Missing(id);
}

internal static class MessageTable
{
    internal static string Get(int id) => throw HiddenStrings.Missing(id);

    internal static string GetString(int id) => throw HiddenStrings.Missing(id);
}

internal static class MessageStrings
{
    internal static string dgu(int id) => throw HiddenStrings.Missing(id);
}

internal static class EncryptedStrings
{
    internal static string Get(int id) => throw HiddenStrings.Missing(id);
}
