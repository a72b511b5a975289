using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.X509;
internal sealed class Decoration
{
    private double primaryValue;
    private double secondaryValue;
    private DecorationKind2 picture;
    public double GetPrimaryValue() => primaryValue;

    public void SetPrimaryValue(double value) => primaryValue = value;

    public double GetSecondaryValue() => secondaryValue;

    public void SetSecondaryValue(double value) => secondaryValue = value;

    public DecorationKind2 GetPicture() => picture;

    public void SetPicture(DecorationKind2 value) => picture = value;
}
