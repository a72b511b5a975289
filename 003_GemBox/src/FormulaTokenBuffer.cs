/*
 * Classifies a list of int tokens into parallel per-token arrays of kinds, cap types and codes,
 * and records which token categories occurred. Load passes the token count to daxa on each working
 * array, fills the arrays through the gxi decoders, and then publishes them through the public
 * Kinds, Types and Codes fields. SaveState copies kinds and types aside and RestoreState copies
 * them back; codes are never saved. GetScratchBuffer hands out the single reused Flags buffer.
 */
using System;
using System.Collections.Generic;

#pragma warning disable

internal sealed class FormulaTokenBuffer
{
    private List<int> indices = new List<int>();
    private sbyte groupLevel;
    private bool hasOperandTokens;
    private bool hasOpenGroup;
    private bool hasCloseGroup;
    private bool hasSpecialTokens;
    private dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<ivz> kinds;
    private dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<CapKind> types;
    private dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<int> codes;
    private dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<ivz> savedKinds;
    private dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<CapKind> savedTypes;

    public dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<ivz> Kinds;
    public dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<CapKind> Types;
    public dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<int> Codes;
    public dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<sbyte> Flags;

    public FormulaTokenBuffer()
    {
        this.kinds = new dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<ivz>();
        this.types = new dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<CapKind>();
        this.codes = new dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<int>();
    }

    public sbyte GetGroupLevel()
    {
        return this.groupLevel;
    }

    public bool HasOperandTokens()
    {
        return this.hasOperandTokens;
    }

    public bool HasOpenGroup()
    {
        return this.hasOpenGroup;
    }

    public bool HasCloseGroup()
    {
        return this.hasCloseGroup;
    }

    public void Load(dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<int> tokens, sbyte level)
    {
        this.kinds.daxa(tokens.cwww());
        this.types.daxa(tokens.cwww());
        this.codes.daxa(tokens.cwww());
        this.indices.Clear();
        this.groupLevel = level;
        this.hasOperandTokens = false;
        this.hasOpenGroup = false;
        this.hasCloseGroup = false;
        this.hasSpecialTokens = false;

        for (int index = 0; index < tokens.cwww(); index++)
        {
            // Each token is decoded once with gxi.bkst, and both its kind and its cap type come
            // from that decoded value.
            uint token = gxi.bkst(tokens[index]);
            var kind = gxi.bksu(token);
            this.kinds[index] = kind;
            byte kindCode = (byte)kind;

            // Kind codes 1–2 mark special tokens, 14–18 open groups and 19–22 close groups; other
            // codes set no flag.
            if (kindCode >= 1 && kindCode <= 2)
            {
                this.hasSpecialTokens = true;
            }
            else if (kindCode >= 14 && kindCode <= 18)
            {
                this.hasOpenGroup = true;
            }
            else if (kindCode >= 19 && kindCode <= 22)
            {
                this.hasCloseGroup = true;
            }

            var capKind = gxi.bksv(token);
            this.types[index] = capKind;

            // Only OpenCap and CloseCap tokens get a code written here. OpenCap maps the value
            // from gxi.bksw, CloseCap maps the raw token, and either one sets hasOperandTokens.
            switch (capKind)
            {
                case CapKind.OpenCap:
                    this.codes[index] = MapCode(gxi.bksw(token));
                    this.hasOperandTokens = true;
                    break;

                case CapKind.CloseCap:
                    this.codes[index] = MapCode(tokens[index]);
                    this.hasOperandTokens = true;
                    break;
            }
        }

        // Refreshed after the loop, so readers of the public fields see this load's values.
        this.Kinds = this.kinds.daxi();
        this.Types = this.types.daxi();
        this.Codes = this.codes.daxi();
    }

    public bool HasMixedTokens()
    {
        return (this.hasOpenGroup || this.hasCloseGroup || this.hasSpecialTokens);
    }

    /// <summary>
    /// Rewrites 12296 to 9001 and 12297 to 9002; every other code passes through unchanged.
    /// </summary>
    private static int MapCode(int code)
    {
        if (code == 12296)
        {
            return 9001;
        }
        else if (code == 12297)
        {
            return 9002;
        }
        else
        {
            return code;
        }
    }

    public int CountTokens()
    {
        return this.kinds.dawz();
    }

    public void SaveState()
    {
        // The saved arrays are created on the first save and reused after that.
        if (this.savedKinds == null)
        {
            this.savedKinds = new dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<ivz>();
            this.savedTypes = new dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<CapKind>();
        }

        this.savedKinds.daxc();
        this.savedKinds.daxe(this.kinds.daxi());
        this.savedTypes.daxc();
        this.savedTypes.daxe(this.types.daxi());
    }

    /// <summary>
    /// Needs an earlier SaveState, because savedKinds and savedTypes are null until then. The
    /// public Kinds and Types fields are not refreshed here.
    /// </summary>
    public void RestoreState()
    {
        this.kinds.daxc();
        this.kinds.daxe(this.savedKinds.daxi());
        this.types.daxc();
        this.types.daxe(this.savedTypes.daxi());
    }

    public dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<sbyte> GetScratchBuffer(int size)
    {
        // Flags is created once and reused. Each call prepares that same buffer with daxc and daxe
        // for the requested size, so an earlier result shares it.
        if (this.Flags == null)
        {
            this.Flags = new dje_zQTC3NWHVTJWULHZZN2UGP9ZTAWB9QFUTBY4XZ7HZ_ejd<sbyte>();
        }

        this.Flags.daxc();
        return this.Flags.daxe(size, false);
    }
}
