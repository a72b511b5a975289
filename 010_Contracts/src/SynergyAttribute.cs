/*
 * Marker attribute, allowed once per assembly, carrying no data.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Contracts
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class SynergyAttribute : Attribute
    {
    }
}
