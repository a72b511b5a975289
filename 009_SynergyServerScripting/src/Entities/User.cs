/*
 * Exposes user operations as static methods, each of which packs its parameters into an object
 * array and a parallel Type array. Each method hands both arrays to Executor.Run together with the
 * fixed class name "SynergyServer.Entities.User" and a method name string. The object result is
 * turned into the declared return type in one of two ways: an as-cast, which yields null when the
 * type does not match, or a direct cast, which throws. Methods share no state and need no call
 * order. Any exception raised inside a method, including a failed cast, is rethrown as a plain
 * Exception whose message names the scripted method and carries only the original message.
 */
using System;

using System.Collections.Generic;

using System.Drawing.Imaging;

using Contracts.Data;
using Contracts.Databases;

namespace SynergyServerScripting.Entities 
{
	/// <summary>
	/// Forwards user-related calls to the scripted server implementation.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers = true)]
	public static class User 
	{
		/// <summary>
		/// The result is unboxed straight to int. A null result, or a value boxed as another
		/// numeric type such as long, throws inside the try and reaches the caller as the wrapped
		/// "Unable to run" error, not as a cast error.
		/// </summary>
		public static int GetNumberOfUsers(IDatabase db)
		{
			try
			{
				// args and types are parallel: types[i] declares the parameter type of args[i].
				// Adding, removing or reordering a parameter needs the same change in both arrays
				// and must still match the target method's signature.
				Object[] args = new Object[] {db};
				Type[] types = new Type[] {typeof(IDatabase)};
				return (int)Executor.Run("SynergyServer.Entities.User", "GetNumberOfUsers", types, args);
			}
			catch(Exception e)
			{
				// Only e.Message is copied into the new Exception. The original exception's type,
				// stack trace and inner exceptions are not attached, so callers can tell failures
				// apart only by message text.
				throw new Exception("Unable to run scripted method User::GetNumberOfUsers, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// The as-cast returns null, not an exception, when the result is null or is not a
		/// List&lt;EntityID&gt;. Callers must therefore treat a null list separately from an empty
		/// one.
		/// </summary>
		public static List<EntityID> GetAllUserIDs(IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {db};
				Type[] types = new Type[] {typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetAllUserIDs", types, args) as List<EntityID>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetAllUserIDs, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Follows the same as-cast rule as GetAllUserIDs, so a result of any other list type
		/// reaches the caller as null.
		/// </summary>
		public static List<ContactInfo> GetAllUserContacts(IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {db};
				Type[] types = new Type[] {typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetAllUserContacts", types, args) as List<ContactInfo>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetAllUserContacts, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// The returned IDs arrive in whatever order the target produces; nothing here sorts or
		/// removes duplicates.
		/// </summary>
		public static List<EntityID> GetAllSystemAdminUserIDs(IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {db};
				Type[] types = new Type[] {typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetAllSystemAdminUserIDs", types, args) as List<EntityID>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetAllSystemAdminUserIDs, Error :-" + e.Message);
			}
		}
		
		/// <summary>
		/// The direct (bool) cast means a null or non-bool result throws and is rewrapped. This
		/// forward never quietly reports false.
		/// </summary>
		public static bool DoUsersRequireCustomPasswords(IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {db};
				Type[] types = new Type[] {typeof(IDatabase)};
				return (bool)Executor.Run("SynergyServer.Entities.User", "DoUsersRequireCustomPasswords", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::DoUsersRequireCustomPasswords, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Arguments go in the order user_id, attrib_name, db. The types array still declares
		/// string when attrib_name is null, because a null element carries no runtime type of its
		/// own.
		/// </summary>
		public static AttributeValue GetUserAttributeValue(EntityID user_id, string attrib_name, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, attrib_name, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(string), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetUserAttributeValue", types, args) as AttributeValue;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetUserAttributeValue, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// name is forwarded unchanged; any matching rules such as case or partial matches belong
		/// to the target method.
		/// </summary>
		public static List<AttributeInfo> FindAttributesByName(string name, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {name, db};
				Type[] types = new Type[] {typeof(string), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "FindAttributesByName", types, args) as List<AttributeInfo>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::FindAttributesByName, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Returns null, not an empty list, whenever the result is not a List&lt;EntityID&gt;.
		/// </summary>
		public static List<EntityID> GetGroupMembership(EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetGroupMembership", types, args) as List<EntityID>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetGroupMembership, Error :-" + e.Message);
			}
		}
		
		/// <summary>
		/// The as-cast needs a List&lt;int&gt; exactly. For example, a List&lt;long&gt; result is
		/// not a List&lt;int&gt;, so it comes back as null.
		/// </summary>
		public static List<int> GetFileServerIDsForUser(EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetFileServerIDsForUser", types, args) as List<int>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetFileServerIDsForUser, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// The parameters are ordered string, ServerID, IDatabase. The identity string alone is not
		/// enough for the lookup, because server_id travels with it.
		/// </summary>
		public static EntityID GetUserID(string identity, ServerID server_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {identity, server_id, db};
				Type[] types = new Type[] {typeof(string), typeof(ServerID), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetUserID", types, args) as EntityID;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetUserID, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// retrieve_attributes is boxed into args as an object and declared as typeof(bool). The
		/// target receives the flag as given.
		/// </summary>
		public static UserInfo GetUserInfo(EntityID user_id, bool retrieve_attributes, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, retrieve_attributes, db};
				Type[] types = new Type[] {typeof(EntityID),typeof(bool), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetUserInfo", types, args) as UserInfo;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetUserInfo, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Because the parameter is a HashSet, duplicate IDs cannot reach the target. The returned
		/// list may still hold fewer entries than the set if the target skips unknown IDs, and no
		/// count check is made here.
		/// </summary>
		public static List<UserInfo> GetBasicUserInfoForUserList(HashSet<EntityID> user_ids, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_ids, db};
				Type[] types = new Type[] {typeof(HashSet<EntityID>), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetBasicUserInfoForUserList", types, args) as List<UserInfo>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetBasicUserInfoForUserList, Error :-" + e.Message);
			}
		}
		/// <summary>
		/// The return value of Executor.Run is discarded. Success shows only as the absence of an
		/// exception. The four strings are all declared as string, so swapping first_name and
		/// last_name, for example, compiles and is forwarded unnoticed.
		/// </summary>
		public static void UpdateUser(EntityID id, string first_name, string last_name, string email, string windows_identity, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {id, first_name, last_name, email, windows_identity, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(string), typeof(string), typeof(string), typeof(string), typeof(IDatabase)};
				Executor.Run("SynergyServer.Entities.User", "UpdateUser", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::UpdateUser, Error :-" + e.Message);
			}
		}


		/// <summary>
		/// The password string is placed in the args array as given; any hashing or validation
		/// happens in the target.
		/// </summary>
		public static void SetUserPassword(EntityID user_id, string password, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, password, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(string), typeof(IDatabase)};
				Executor.Run("SynergyServer.Entities.User", "SetUserPassword", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::SetUserPassword, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Both CreateUser forwards use the same method name. Only their types arrays tell them
		/// apart: five entries here (four strings and IDatabase) versus three in the contact-based
		/// overload.
		/// </summary>
		public static EntityID CreateUser(string first_name, string last_name, string email, string identity, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {first_name, last_name, email, identity, db};
				Type[] types = new Type[] {typeof(string), typeof(string), typeof(string), typeof(string), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "CreateUser", types, args) as EntityID;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::CreateUser, Error :-" + e.Message);
			}
		}
	
		/// <summary>
		/// Sends EntityID, string, IDatabase under the name "CreateUser", so this call targets the
		/// contact-based overload. Changing the order of types would make it target a different
		/// signature.
		/// </summary>
		public static EntityID CreateUser(EntityID contact_id, string identity, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {contact_id, identity, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(string), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "CreateUser", types, args) as EntityID;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::CreateUser, Error :-" + e.Message);
			}
		}
	
		/// <summary>
		/// attrib_id comes before user_id. Both are EntityID, so passing them swapped compiles and
		/// is forwarded as is.
		/// </summary>
		public static void DeleteSystemUserAttribute(EntityID attrib_id, EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {attrib_id, user_id, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(EntityID), typeof(IDatabase)};
				Executor.Run("SynergyServer.Entities.User", "DeleteSystemUserAttribute", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::DeleteSystemUserAttribute, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// The attribute object comes first here, unlike SetUserAttribute, which also takes a
		/// separate AttributeValue.
		/// </summary>
		public static void SetSystemUserAttribute(AttributeInfo attribute, EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {attribute, user_id, db};
				Type[] types = new Type[] {typeof(AttributeInfo), typeof(EntityID), typeof(IDatabase)};
				Executor.Run("SynergyServer.Entities.User", "SetSystemUserAttribute", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::SetSystemUserAttribute, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// get_initial is forwarded as a boxed bool. A non-list result comes back as null.
		/// </summary>
		public static List<AttributeInfo> GetSystemUserAttributes(bool get_initial, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {get_initial, db};
				Type[] types = new Type[] {typeof(bool), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetSystemUserAttributes", types, args) as List<AttributeInfo>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetSystemUserAttributes, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// type is an AttributeType boxed into args and declared by its own type, so the target
		/// receives both the value's ID and its kind.
		/// </summary>
		public static void RemoveUserAttribute(EntityID attribute_value_id, AttributeType type, EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {attribute_value_id, type, user_id, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(AttributeType), typeof(EntityID), typeof(IDatabase)};
				Executor.Run("SynergyServer.Entities.User", "RemoveUserAttribute", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::RemoveUserAttribute, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Four arguments go in the order attrib, user_id, value, db, matching the types array
		/// entry for entry; a null value is still declared as AttributeValue.
		/// </summary>
		public static void SetUserAttribute(AttributeInfo attrib, EntityID user_id, AttributeValue value, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {attrib, user_id, value, db};
				Type[] types = new Type[] {typeof(AttributeInfo), typeof(EntityID), typeof(AttributeValue), typeof(IDatabase)};
				Executor.Run("SynergyServer.Entities.User", "SetUserAttribute", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::SetUserAttribute, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Unlike GetSystemUserAttributes, this call is scoped to a single user_id.
		/// </summary>
		public static List<AttributeInfo> GetAllUserAttributes(EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetAllUserAttributes", types, args) as List<AttributeInfo>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetAllUserAttributes, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// is_admin carries both directions, so the same call grants and revokes. Nothing is
		/// returned to confirm the change.
		/// </summary>
		public static void SetSystemAdmin(EntityID user_id, bool is_admin, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, is_admin, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(bool), typeof(IDatabase)};
				Executor.Run("SynergyServer.Entities.User", "SetSystemAdmin", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::SetSystemAdmin, Error :-" + e.Message);
			}
		}
		
		/// <summary>
		/// The direct bool cast means a failed lookup surfaces as an exception, not as false.
		/// </summary>
		public static bool IsSystemAdmin(EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(IDatabase)};
				return (bool)Executor.Run("SynergyServer.Entities.User", "IsSystemAdmin", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::IsSystemAdmin, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Follows the same direct-cast rule as IsSystemAdmin: any non-bool result throws and is
		/// rewrapped.
		/// </summary>
		public static bool IsJobCreator(EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(IDatabase)};
				return (bool)Executor.Run("SynergyServer.Entities.User", "IsJobCreator", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::IsJobCreator, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// A setter paired with IsJobCreator. It returns nothing, so a caller that needs the new
		/// state must read it back.
		/// </summary>
		public static void SetJobCreator(EntityID user_id, bool is_job_creator, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, is_job_creator, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(bool), typeof(IDatabase)};
				Executor.Run("SynergyServer.Entities.User", "SetJobCreator", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::SetJobCreator, Error :-" + e.Message);
			}
		}
	
		/// <summary>
		/// Each tuple is (DateTime, EntityID, string, int). The as-cast needs exactly that generic
		/// shape, so a tuple with, for example, long in the last slot yields null. The size of the
		/// list is not checked here.
		/// </summary>
		public static List<Tuple<DateTime, EntityID, string, int>> Get10LastChangedItems(EntityID user_id, DateTime start_date, DateTime end_date, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, start_date, end_date, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(DateTime), typeof(DateTime), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "Get10LastChangedItems", types, args) as List<Tuple<DateTime, EntityID, string, int>>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::Get10LastChangedItems, Error :-" + e.Message);
			}
		}	

		/// <summary>
		/// start_date and end_date are forwarded unchanged. Nothing here checks that start_date
		/// precedes end_date or adjusts their DateTimeKind.
		/// </summary>
		public static List<Tuple<EntityID, string>> Get10MostPopularJobs(EntityID user_id, DateTime start_date, DateTime end_date, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, start_date, end_date, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(DateTime), typeof(DateTime), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "Get10MostPopularJobs", types, args) as List<Tuple<EntityID, string>>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::Get10MostPopularJobs, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Each tuple is (EntityID, long, DateTime), one per user as the name suggests. This shape
		/// is shared by the three change-count methods and the login-count method that follow.
		/// </summary>
		public static List<Tuple<EntityID, long, DateTime>> GetNumberOfFileChangesAndLastChangeTimeByUser(DateTime start_date, DateTime end_date, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {start_date, end_date, db};
				Type[] types = new Type[] {typeof(DateTime), typeof(DateTime), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetNumberOfFileChangesAndLastChangeTimeByUser", types, args) as List<Tuple<EntityID, long, DateTime>>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetNumberOfFileChangesAndLastChangeTimeByUser, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// The date range is forwarded unchanged, and a result of another shape returns null.
		/// </summary>
		public static List<Tuple<EntityID, long, DateTime>> GetNumberOfTDProjectChangesAndLastChangeTimeByUser(DateTime start_date, DateTime end_date, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {start_date, end_date, db};
				Type[] types = new Type[] {typeof(DateTime), typeof(DateTime), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetNumberOfTDProjectChangesAndLastChangeTimeByUser", types, args) as List<Tuple<EntityID, long, DateTime>>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetNumberOfTDProjectChangesAndLastChangeTimeByUser, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Only the target method name differs from the two previous forwards.
		/// </summary>
		public static List<Tuple<EntityID, long, DateTime>> GetNumberOfTaskChangesAndLastChangeTimeByUser(DateTime start_date, DateTime end_date, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {start_date, end_date, db};
				Type[] types = new Type[] {typeof(DateTime), typeof(DateTime), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetNumberOfTaskChangesAndLastChangeTimeByUser", types, args) as List<Tuple<EntityID, long, DateTime>>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetNumberOfTaskChangesAndLastChangeTimeByUser, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Any other tuple type, such as one with an int count, fails the as-cast and returns null.
		/// </summary>
		public static List<Tuple<EntityID, long, DateTime>> GetNumberOfLoginsAndLastLoginTimeInGivenDateRange(DateTime start_date, DateTime end_date, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {start_date, end_date, db};
				Type[] types = new Type[] {typeof(DateTime), typeof(DateTime), typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetNumberOfLoginsAndLastLoginTimeInGivenDateRange", types, args) as List<Tuple<EntityID, long, DateTime>>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetNumberOfLoginsAndLastLoginTimeInGivenDateRange, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// Each entry pairs a user ID with a list of Guid values. The nested generic type must
		/// match exactly for the as-cast to succeed.
		/// </summary>
		public static List<Tuple<EntityID, List<Guid>>> GetUserModules(IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {db};
				Type[] types = new Type[] {typeof(IDatabase)};
				return Executor.Run("SynergyServer.Entities.User", "GetUserModules", types, args) as List<Tuple<EntityID, List<Guid>>>;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetUserModules, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// No IDatabase is passed, so types holds only two DateTime entries. The direct cast to a
		/// reference type lets a null result through as null, but a result of any other type throws
		/// and is rewrapped.
		/// </summary>
		public static Dictionary<string, HashSet<DateTime>> GetEnterpriseData(DateTime start_date, DateTime end_date)
		{
			try
			{
				Object[] args = new Object[] {start_date, end_date};
				Type[] types = new Type[] {typeof(DateTime), typeof(DateTime)};
				return (Dictionary<string, HashSet<DateTime>>)Executor.Run("SynergyServer.Entities.User", "GetEnterpriseData", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetEnterpriseData, Error :-" + e.Message);
			}
		}

		/// <summary>
		/// The direct TimeZoneInfo cast passes a null result through as null. Callers must
		/// therefore be ready for a null time zone as well as for the wrapped exception.
		/// </summary>
		public static TimeZoneInfo GetUserTimeZone(EntityID user_id, IDatabase db)
		{
			try
			{
				Object[] args = new Object[] {user_id, db};
				Type[] types = new Type[] {typeof(EntityID), typeof(IDatabase)};
				return (TimeZoneInfo)Executor.Run("SynergyServer.Entities.User", "GetUserTimeZone", types, args);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetUserTimeZone, Error :-" + e.Message);
			}
		}
        
    }
}
