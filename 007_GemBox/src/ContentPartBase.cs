using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;
using GemBox.Soap;
internal class ContentPartBase
{
    internal ContentPartBase(string name)
    {
        m_name = name;
    }

    public string GetName() => m_name;

    private string m_name;

    /// <summary>
    /// A name must be 1 to 31 characters long. The constructor assigns its argument without these
    /// checks.
    /// </summary>
    public void SetName(string name)
    {
        if (name == null || name.Length == 0)
            throw new CompoundFileException(StringPool.GetString(-1530273193));

        if (name.Length > 31)
            throw new CompoundFileException(StringPool.GetString(-1530273142));

        m_name = name;
    }

    /// <summary>
    /// Each getter and setter pair passes the same fixed width: primary key 16, checksum 4, salt 8,
    /// nonce 8 and tag 4 bytes.
    /// </summary>
    internal byte[] GetClassId() => CompoundFile.EnsureBytes(m_primaryKey, 16);

    internal void SetClassId(byte[] value) => CompoundFile.AssignBytes(value, 16, ref m_primaryKey);

    private byte[] m_primaryKey;

    internal byte[] GetStateBits() => CompoundFile.EnsureBytes(m_checksum, 4);

    internal void SetStateBits(byte[] value) => CompoundFile.AssignBytes(value, 4, ref m_checksum);

    private byte[] m_checksum;

    internal byte[] GetCreationTime() => CompoundFile.EnsureBytes(m_salt, 8);

    internal void SetCreationTime(byte[] value) => CompoundFile.AssignBytes(value, 8, ref m_salt);

    private byte[] m_salt;

    internal byte[] GetModifiedTime() => CompoundFile.EnsureBytes(m_nonce, 8);

    internal void SetModifiedTime(byte[] value) => CompoundFile.AssignBytes(value, 8, ref m_nonce);

    private byte[] m_nonce;

    internal byte[] GetSizeHigh() => CompoundFile.EnsureBytes(m_tag, 4);

    internal void SetSizeHigh(byte[] value) => CompoundFile.AssignBytes(value, 4, ref m_tag);

    private byte[] m_tag;
}
