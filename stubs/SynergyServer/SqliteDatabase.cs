// Stand-in of the server's database connection: an IDatabase over a SQLite file (Mono.Data.Sqlite) holding the tables the scripts use.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Contracts.Data;
using Contracts.Databases;
using Mono.Data.Sqlite;

namespace SynergyServer
{
    public class SqliteDatabase : IDatabase
    {
        const string SCHEMA = @"
CREATE TABLE IF NOT EXISTS ScriptedTask (TaskID GUID, LastRun DATETIME);
CREATE TABLE IF NOT EXISTS ExtensionData (ExtensionGUID GUID, FieldName TEXT, FieldData TEXT);
CREATE TABLE IF NOT EXISTS Users (ID INTEGER PRIMARY KEY, FirstName TEXT, LastName TEXT, Email TEXT, Identity TEXT);
CREATE TABLE IF NOT EXISTS LicensePool (ID INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Priority INTEGER, CreatedBy INTEGER, IsActive INTEGER);
CREATE TABLE IF NOT EXISTS CADLayout (ID INTEGER PRIMARY KEY, FileChangeID INTEGER, Name TEXT, LayoutOrder INTEGER, InheritEmpty INTEGER, CreatedBy INTEGER);
CREATE TABLE IF NOT EXISTS JobUsage (ID INTEGER PRIMARY KEY, UserID INTEGER, JobID INTEGER, StartTimeUtc DATETIME, Minutes INTEGER);
CREATE TABLE IF NOT EXISTS IssueTicket (ID INTEGER PRIMARY KEY, Title TEXT);";

        readonly SqliteConnection _connection;
        SqliteTransaction _transaction;
        Guid _transaction_id = Guid.NewGuid();
        readonly List<Action<Guid, bool>> _commit_handlers = new List<Action<Guid, bool>>();
        readonly List<Action<Guid>> _rollback_handlers = new List<Action<Guid>>();

        /// <summary>Opens the SQLite file at path (created if missing) and makes sure the tables exist.</summary>
        public SqliteDatabase(string path)
        {
            _connection = new SqliteConnection("Data Source=" + path);
            _connection.Open();
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandText = SCHEMA;
                cmd.ExecuteNonQuery();
            }
        }

        public DbConnection Connection { get { return _connection; } }
        public DbTransaction Transaction { get { return _transaction; } }
        public Guid TransactionID { get { return _transaction_id; } }

        public IDBCommand CreateCommand(string sql)
        {
            var cmd = _connection.CreateCommand();
            cmd.CommandText = sql;
            cmd.Transaction = _transaction;
            return new SqliteDBCommand(cmd);
        }

        public IDataAdapter CreateSelectAdapter(IDBCommand sel_command)
        {
            return new SqliteDataAdapter(((SqliteDBCommand)sel_command).Command);
        }

        public IDataAdapter CreateInsertAdapter(IDBCommand insert_command)
        {
            throw new NotSupportedException("Client-side insert adapters are not part of this server stand-in");
        }

        public void ExportToCESQL(string ce_file)
        {
            throw new NotSupportedException("SQL CE export is not part of this server stand-in");
        }

        public void AddEntityParameters(IDBCommand cmd, EntityID id)
        {
            cmd.AddEntityParameter(id);
        }

        public long GetLastInsertedID(string table_name)
        {
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandText = "SELECT last_insert_rowid()";
                cmd.Transaction = _transaction;
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        public IDBIdentityInsert AllowIdentityInsert(string table)
        {
            throw new NotSupportedException("Identity inserts are not part of this server stand-in");
        }

        public void StartNewTransaction()
        {
            if (_transaction != null)
                CommitChanges();
            _transaction = _connection.BeginTransaction();
            _transaction_id = Guid.NewGuid();
        }

        public void CommitChanges()
        {
            OnCommit(true);
            if (_transaction != null)
                _transaction.Commit();
            _transaction = null;
            OnCommit(false);
        }

        public void RollbackChanges()
        {
            if (_transaction != null)
                _transaction.Rollback();
            _transaction = null;
            OnRollback();
        }

        public void OnCommit(bool before_commit)
        {
            foreach (var h in _commit_handlers) h(_transaction_id, before_commit);
        }

        public void OnRollback()
        {
            foreach (var h in _rollback_handlers) h(_transaction_id);
        }

        public void RegisterOnCommitHandler(Action<Guid, bool> handler) { _commit_handlers.Add(handler); }
        public void RegisterOnRollbackHandler(Action<Guid> handler) { _rollback_handlers.Add(handler); }

        public void Close()
        {
            _connection.Close();
        }

        public void Dispose()
        {
            if (_transaction != null)
                CommitChanges();
            _connection.Dispose();
        }
    }

    /// <summary>IDBCommand over a SqliteCommand; parameters bind in the order they are added, as the "?" markers do.</summary>
    public class SqliteDBCommand : IDBCommand
    {
        public SqliteCommand Command { get; private set; }

        public SqliteDBCommand(SqliteCommand command)
        {
            Command = command;
        }

        static object ToDb(object value)
        {
            EntityID id = value as EntityID;
            if (id != null)
                return id.ID;
            return value ?? DBNull.Value;
        }

        public void AddParameter(string param_name, object value)
        {
            // "?" markers are positional, so such a parameter goes in unnamed.
            var p = new SqliteParameter { Value = ToDb(value) };
            if (!string.IsNullOrEmpty(param_name) && param_name != "?")
                p.ParameterName = param_name;
            Command.Parameters.Add(p);
        }

        public void AddParameter(object value) { AddParameter(null, value); }
        public void AddNamedParameter<T>(string name, T value) { AddParameter(name, value); }
        public void AddEntityParameter(EntityID parameter) { AddParameter(null, parameter); }

        public void AddEntityIDCollectionParameter(string name, HashSet<EntityID> ids)
        {
            throw new NotSupportedException("Table-valued parameters are not part of this server stand-in");
        }

        public void AddParameters(IEnumerable<DBParameter> parameters)
        {
            throw new NotSupportedException("Debug parameters are not part of this server stand-in");
        }

        public void SetTimeout(int timeout) { Command.CommandTimeout = timeout; }

        public object ExecuteScalar() { return Command.ExecuteScalar(); }
        public void ExecuteNonQuery() { Command.ExecuteNonQuery(); }

        public IDBReader ExecuteReader()
        {
            throw new NotSupportedException("IDBReader is not part of this server stand-in; use Connection for ADO.NET reads");
        }

        public IEnumerable<T> SelectAll<T>(Func<IDBReader, T> selector)
        {
            throw new NotSupportedException("IDBReader is not part of this server stand-in");
        }

        public bool Fill<T>(ref T data, Action<IDBReader, T> filler)
        {
            throw new NotSupportedException("IDBReader is not part of this server stand-in");
        }

        public void Dispose() { Command.Dispose(); }
    }
}
