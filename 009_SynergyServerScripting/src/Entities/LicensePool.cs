/*
 * Manages license pools through scripted methods on the server's license pool type, each called
 * with Executor.Run. The methods create, edit and deactivate pools, check names, list pools, total
 * the limits for a license class, and link user groups to a pool. Pools are addressed by a long
 * id. Results of reference type are cast with as and come back null on a type mismatch, while the
 * long and bool results are unboxed and throw instead. Every failure is rethrown as a plain
 * Exception holding only the inner message.
 */
using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SynergyServerScripting.Entities
{
	[Obfuscation(
		 Exclude = true,
		 ApplyToMembers = true
	)]
	public static class LicensePool
	{
		public static long CreateLicensePool(Contracts.Data.LicensePool license_pool, EntityID creator_user_id, IDatabase db)
		{
			try
			{
				object[] param = { license_pool, creator_user_id, db };
				// The result is unboxed straight to long. A null result raises
				// NullReferenceException and a boxed value of any other type raises
				// InvalidCastException; both are caught below and rewrapped.
				return (long)Executor.Run("SynergyServer.Entities.LicensePool", "CreateLicensePool", new Type[] { typeof(Contracts.Data.LicensePool), typeof(EntityID), typeof(IDatabase) }, param);
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::CreateLicensePool, Error :-" + e.Message);
			}
		}

		public static void EditLicensePool(Contracts.Data.LicensePool license_pool, IDatabase db)
		{
			try
			{
				object[] param = { license_pool, db };
				Executor.Run("SynergyServer.Entities.LicensePool", "EditLicensePool", new Type[] { typeof(Contracts.Data.LicensePool), typeof(IDatabase) }, param);
				return;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::EditLicensePool, Error :-" + e.Message);
			}
		}

		public static void DeactivateLicensePool(long license_pool_id, IDatabase db)
		{
			try
			{
				object[] param = { license_pool_id, db };
				// license_pool_id is boxed as long and described by typeof(long). An int argument
				// is widened to long at the call site, so the value and the Type entry stay in
				// step.
				Executor.Run("SynergyServer.Entities.LicensePool", "DeactivateLicensePool", new Type[] { typeof(long), typeof(IDatabase) }, param);
				return;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::DeactivateLicensePool, Error :-" + e.Message);
			}
		}

		public static Contracts.Data.LicensePool GetLicensePool(long license_pool_id, IDatabase db)
		{
			try
			{
				object[] param = { license_pool_id, db };
				return Executor.Run("SynergyServer.Entities.LicensePool", "GetLicensePool", new Type[] { typeof(long), typeof(IDatabase) }, param) as Contracts.Data.LicensePool;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::GetLicensePool, Error :-" + e.Message);
			}
		}

		public static bool IsNameAlreadyTaken(long license_pool_id, string name, IDatabase db)
		{
			try
			{
				object[] param = { license_pool_id, name, db };
				// The result is unboxed to bool, so a null or non-bool result throws and is
				// rewrapped below rather than reading as false.
				return (bool)Executor.Run("SynergyServer.Entities.LicensePool", "IsNameAlreadyTaken", new Type[] { typeof(long), typeof(string), typeof(IDatabase) }, param);
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::IsNameAlreadyTaken, Error :-" + e.Message);
			}
		}

		public static List<Contracts.Data.LicensePool> GetAllActiveLicensePools(IDatabase db)
		{
			try
			{
				object[] param = { db };
				// This takes no filter. GetAllLicensePools below takes an active_only flag and
				// calls a different scripted method.
				return Executor.Run("SynergyServer.Entities.LicensePool", "GetAllActiveLicensePools", new Type[] { typeof(IDatabase) }, param) as List<Contracts.Data.LicensePool>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::GetAllActiveLicensePools, Error :-" + e.Message);
			}
		}

		public static List<Contracts.Data.LicensePool> GetAllLicensePools(bool active_only, IDatabase db)
		{
			try
			{
				object[] param = { active_only, db };
				return Executor.Run("SynergyServer.Entities.LicensePool", "GetAllLicensePools", new Type[] { typeof(bool), typeof(IDatabase) }, param) as List<Contracts.Data.LicensePool>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::GetAllLicensePools, Error :-" + e.Message);
			}
		}

		public static Tuple<int, int> GetTotalMaxLimitsForLicenseClass(LicenseModule license_class, IDatabase db)
		{
			try
			{
				object[] param = { license_class, db };
				// The pair of ints comes back as a Tuple<int, int> through as, and a result of any
				// other type yields null. Callers reading Item1 or Item2 must allow for that.
				return Executor.Run("SynergyServer.Entities.LicensePool", "GetTotalMaxLimitsForLicenseClass", new Type[] { typeof(LicenseModule), typeof(IDatabase) }, param) as Tuple<int, int>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::GetTotalMaxLimitsForLicenseClass, Error :-" + e.Message);
			}
		}

		public static List<GroupInfo> GetAllGroupsBelongToLicensePool(long license_pool_id, IDatabase db)
		{
			try
			{
				object[] param = { license_pool_id, db };
				return Executor.Run("SynergyServer.Entities.LicensePool", "GetAllGroupsBelongToLicensePool", new Type[] { typeof(long), typeof(IDatabase) }, param) as List<GroupInfo>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::GetAllGroupsBelongToLicensePool, Error :-" + e.Message);
			}
		}

		public static List<Contracts.Data.LicensePool> GetLicensePoolsByUserGroups(List<EntityID> user_group_ids, IDatabase db)
		{
			try
			{
				object[] param = { user_group_ids, db };
				return Executor.Run("SynergyServer.Entities.LicensePool", "GetLicensePoolsByUserGroups", new Type[] { typeof(List<EntityID>), typeof(IDatabase) }, param) as List<Contracts.Data.LicensePool>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::GetLicensePoolsByUserGroups, Error :-" + e.Message);
			}
		}

		public static void AssignGroupsToLicensePool(long license_pool_id, List<EntityID> group_ids, IDatabase db)
		{
			try
			{
				// group_ids is placed in param after license_pool_id and before db, matching the
				// order of the Type array on the next line.
				object[] param = { license_pool_id, group_ids, db };
				Executor.Run("SynergyServer.Entities.LicensePool", "AssignGroupsToLicensePool", new Type[] { typeof(long), typeof(List<EntityID>), typeof(IDatabase) }, param);
				return;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePool::AssignGroupsToLicensePool, Error :-" + e.Message);
			}
		}
	}
}
