using System;
using System.Data.Common;
using System.Data;
using System.Reflection;
using System.Data.SqlClient;
using Contracts.Data;

namespace Contracts.Databases
{
	/// <summary>
	/// An instance of IDatabase represents a partical connection to a database.  All commands must be executed through the database object.
	/// DB systems are typically created by invoking spcial, named insance funtions in the DBSystem class.
	/// 
	/// The IDatabase class uses the term 'transaction' and optimize commits to minimize the number of write operations to disk.
	/// Of special interest:
	///		- If an client does a series of insert operations and then rolls all of them back (ie., calls the database's RollBackChanges() function)
	///				instead of a commit, then this database knows that the insert operations were at some point rolled back.
	///				
	///		- Also, if some client program does a series of insert, update or delete operations and then calls CommitChanges() instead of a Rollback,
	///				the the database knows that the changes have been made.
	///	
	/// 
	/// 
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers= true)]
	public interface IDatabase : IDisposable
	{		
		/// <summary>
		/// All commands are created here so they run on this database's connection and transaction.
		/// </summary>
		IDBCommand CreateCommand(string sql);


		/// <summary>
		/// Generates the IDataAdapter object.
		/// A IDataAdapter can be used with an ActiveDataSet to connect to a IDBReader.
		/// Internally, this function calls the IDBCommand.ExecuteReader() to generate a database reader, and then uses this data reader
		/// to create an IDataAdapter with a single argument. In this way, the ActiveDataSet is 'filled' with the IDBCommand's ExecuteReader's
		/// results!
		/// </summary>
		/// <param name="sel_command"></param>
		/// <returns></returns>
		IDataAdapter CreateSelectAdapter(IDBCommand sel_command);
		

		/// <summary>
		/// Clientside only function.
		/// This function creates a DBProxy insert adapter.
		/// A DBProxy insert adapter's RemotedDBProxy will use the supplied IDBCommand to perform insert operations to add new
		/// IUL DM rows to the database.
		/// </summary>
		/// <param name="insert_command"></param>
		/// <returns></returns>
		IDataAdapter CreateInsertAdapter(IDBCommand insert_command);

		/// <summary>
		/// Server side only function for now. Transactions defined.
		/// </summary>
		/// <param name="ce_file"></param>
		void ExportToCESQL(string ce_file);

		/// <summary>
		/// Adds the parameters that represent the given EntityID to cmd.
		/// </summary>
		void AddEntityParameters(IDBCommand cmd, EntityID id);
		/// <summary>
		/// Server side only function.
		/// Due to the session awareness mechanism in the remoting code, a group of commands all in the same connection intentionally do
		/// not have transactions.  Thus, in order to execute a command that relies on the scope_identity() of it's previous indentity insert command,
		/// this function is necessary.
		/// </summary>
		/// <returns></returns>
		long GetLastInsertedID(string table_name);
		
		/// <summary>
		/// Closes the connection held by this database; any open transaction should be committed or
		/// rolled back first.
		/// </summary>
		void Close();

		/// <summary>
		/// Commits the changes made to the underlying data to the database (handles by the transaction)
		/// </summary>
		void CommitChanges();

		/// <summary>
		/// Rolls back the changes made to the underlying database (handled by the database transaction)
		/// </summary>
		void RollbackChanges();

		/// <summary>
		/// This function *completes* the previous transaction
		///	Either performs a ROLLBACK to the previous transactions, or a COMMIT.
		///	After the completion of the previous transaction *completes*, then a new transaction is started.
		///	This command is useful if your code needs to commit the past transactions to disk immediately, but still continue working in the DB.
		///	Otherwise, if you simply call CommitChanges() or RollBackChanges(), it commits or rolls back the current transaction, but **does not** start
		///	a new transaction - calling CommitChanges() more than once will result in an exception.
		/// </summary>
		void StartNewTransaction();

		/// <summary>
		/// Returns an object that allows explicit inserts into the identity column of the given
		/// table.
		/// </summary>
		IDBIdentityInsert AllowIdentityInsert(string table);

		/// <summary>
		/// The open connection behind every command created by this database.
		/// </summary>
		DbConnection Connection
		{
			get;
		}

		/// <summary>
		/// The transaction currently in use; it is replaced when StartNewTransaction begins a new
		/// one.
		/// </summary>
		DbTransaction Transaction
		{
			get;
		}

		/// <summary>
		/// Identifies the current transaction and is the Guid passed to the commit and rollback
		/// handlers.
		/// </summary>
		Guid TransactionID
		{
			get;
		}

		/// <summary>
		/// Called once before the commit with true and once after it with false, so handlers can
		/// act on either side.
		/// </summary>
		void OnCommit(bool before_commit);
		void OnRollback();
		/// <summary>
		/// The handler receives the TransactionID and the same before_commit flag that OnCommit is
		/// given.
		/// </summary>
		void RegisterOnCommitHandler(Action<Guid, bool> handler);
		void RegisterOnRollbackHandler(Action<Guid> handler);
	}


}
