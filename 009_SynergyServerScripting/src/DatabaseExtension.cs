/*
 * Wraps an IDatabase supplied at construction. The private setter keeps Database from being
 * replaced by code outside the class.
 */
using Contracts.Databases;
using System.Reflection;

namespace SynergyServerScripting
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DatabaseExtension
    {
        public IDatabase Database { get; private set; }
        public DatabaseExtension(IDatabase db)
        {
            Database = db;
        }
    }
}
