using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	/// <summary>
	/// Configuration of an external file-drop link. A max_size_bytes of -1 means no size limit is
	/// set, and an expiry_date of MinValue means no expiry is set.
	/// </summary>
	[DataContract]
	public class WebFileDropInfo
	{
        public WebFileDropInfo()
        {
        }

		[DataMember]
		public List<string> allowed_file_extensions;

		[DataMember]
		public List<AttributeInfo> attributes;

		[DataMember]
		public bool close_after_contact_drop;

		[DataMember]
		public List<WebFileDropContact> contacts;

        [DataMember]
		public EntityID created_by;

		/// <summary>
		/// The page ids are nullable, and null means no page of that kind is attached.
		/// </summary>
		[DataMember]
		public long? describe_page_id;

		[DataMember]
        public EntityID folder_id;

		[DataMember]
		public bool has_password;

		[DataMember]
        public EntityID id;

		[DataMember]
		public bool is_deleted;
		
		[DataMember]
		public long? main_page_id;

		[DataMember]
		public long? success_page_id;

		[DataMember]
		public WebFileDropCreateMode create_mode = WebFileDropCreateMode.New_Folder;

		[DataMember]
		public string description = "";

		[DataMember]
		public string display_name = "";
		
		/// <summary>
		/// MinValue stands for "not set" and is never read as a real date.
		/// </summary>
		[DataMember]
		public DateTime expiry_date = DateTime.MinValue;

		[DataMember]
		public long max_size_bytes = -1;
	}

	/// <summary>
	/// Paging and filter input for listing drops. The All, Any and CreatedDate values, all 0, are
	/// the defaults and apply no filter or the default sort.
	/// </summary>
	[DataContract]
	public class WebDropSearchParameters
	{
		/// <summary>
		/// Filter results on their open/closed status
		/// </summary>
		[DataMember]
		public ConnectionStatusType ConnectionStatus { get; set; }

		/// <summary>
		/// Filter results on whether or not they have passwords set on them
		/// </summary>
		[DataMember]
		public PasswordStatusType PasswordStatus { get; set; }

		/// <summary>
		/// Whether or not the results are sorted in descending order
		/// </summary>
		[DataMember]
		public bool DescendingOrder { get; set; }

		/// <summary>
		/// Zero indexed page number of the results to return
		/// </summary>
		[DataMember]
		public int PageNum { get; set; }

		/// <summary>
		/// The amount of search results to return per page
		/// </summary>
		[DataMember]
		public int PageSize { get; set; }

		/// <summary>
		/// Which column to sort the results by
		/// </summary>
		[DataMember]
		public OrderByColumn OrderBy { get; set; }

		/// <summary>
		/// Filter results on drops created after this date
		/// </summary>
		[DataMember]
		public DateTime StartDateUTC { get; set; }

		/// <summary>
		/// Filter results on drops created before this date
		/// </summary>
		[DataMember]
		public DateTime EndDateUTC { get; set; }

		/// <summary>
		/// When checked, don't filter on StartDateUTC or EndDateUTC
		/// </summary>
		[DataMember]
		public bool AnyExpiry { get; set; }

		/// <summary>
		/// These numeric values are part of the contract and must not be renumbered.
		/// </summary>
		[DataContract]
		public enum ConnectionStatusType
		{
			/// <summary>
			/// No filter, return all drops
			/// </summary>
			[EnumMember]
			All = 0,

			/// <summary>
			/// Only include drops that are open and can have external files dropped in to them
			/// </summary>
			[EnumMember]
			Open = 1,

			/// <summary>
			/// Only include drops that are closed and can no longer have external files dropped in to them
			/// </summary>
			[EnumMember]
			Closed = 2
		}

		/// <summary>
		/// These numeric values are part of the contract and must not be renumbered.
		/// </summary>
		[DataContract]
		public enum PasswordStatusType
		{
			/// <summary>
			/// No filter, return drops whether or not they have a password set
			/// </summary>
			[EnumMember]
			Any = 0,

			/// <summary>
			/// Only include drops that have a password set
			/// </summary>
			[EnumMember]
			Set = 1,

			/// <summary>
			/// Only include drops that DON'T have a password set
			/// </summary>
			[EnumMember]
			Unset = 2
		}

		/// <summary>
		/// These numeric values are part of the contract and must not be renumbered.
		/// </summary>
		[DataContract]
		public enum OrderByColumn
		{
			/// <summary>
			/// Sort by when the drop was first created
			/// </summary>
			[EnumMember]
			CreatedDate = 0,

			/// <summary>
			/// Sort by the name given to the drop by its owner
			/// </summary>
			[EnumMember]
			DisplayName = 1,

			/// <summary>
			/// Sort by whether the drop is open or closed
			/// </summary>
			[EnumMember]
			State = 2,

			/// <summary>
			/// Sort by whether they have a password set or not
			/// </summary>
			[EnumMember]
			HasPassword = 3,

			/// <summary>
			/// Sort by when the drop expires
			/// </summary>
			[EnumMember]
			ExpiryDate = 4
		}
	}

	/// <summary>
	/// One row of a drop search. The open and closed connection counts summarise the drop's
	/// contacts.
	/// </summary>
	[DataContract]
	public class WebDropSearchResult
	{
		[DataMember]
		public EntityID Id { get; set; }

		[DataMember]
		public EntityID FolderId { get; set; }

		[DataMember]
		public EntityID CreatedById { get; set; }

		[DataMember]
		public string CreatedByName { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public bool HasPassword { get; set; }

		[DataMember]
		public DateTime CreatedDate { get; set; }

		[DataMember]
		public DateTime? ExpiryDate { get; set; }

		[DataMember]
		public int NumOpenConnections { get; set; }

		[DataMember]
		public int NumClosedConnections { get; set; }

		/// <summary>
		/// The total number of results returned from the search without
		/// pagination being taken in to account
		/// </summary>
		[DataMember]
		public int TotalRows { get; set; }
	}

	/// <summary>
	/// A contact invited to a drop. The token identifies that contact's link, and is_open says
	/// whether the contact can still upload.
	/// </summary>
	[DataContract]
	public class WebFileDropContact
	{
        public WebFileDropContact()
        {
        }

		[DataMember]
        public ContactInfo contact_info;

		[DataMember]
		public bool is_open;

		[DataMember]
        public Guid token;
	}

	/// <summary>
	/// A named setting held as a string. Type is not serialized, so it is lost on the receiving
	/// side and has to be restored locally.
	/// </summary>
	[DataContract]
	public class FileDropSetting
	{
		public FileDropSetting() { }

		public FileDropSetting(string display_name, string name, string value, Type t) {
			DisplayName = display_name;
			Name = name;
			Value = value;
			Type = t;
		}
		
		public Type Type { get; set; }

		[DataMember]
		public string Value { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string DisplayName { get; set; }
	}

	[DataContract]
	public class FileDropNotification
	{
		public FileDropNotification() { }

		[DataMember]
		public EntityID entity_id;

		[DataMember]
		public string friendly_name;

		[DataMember]
		public EntityType type;
	}

	/// <summary>
	/// The outcome of a password check. validation_message holds the reason when is_valid is false.
	/// </summary>
	[DataContract]
	public class FilesOverWebPasswordValidationResult
	{
		[DataMember]
		public bool is_valid;

		[DataMember]
		public string validation_message;
	}

	/// <summary>
	/// use to test password against
	/// </summary>
	[DataContract]
	public class FilesOverWebPasswordSettings
	{
		[DataMember]
		public int min_numbers_in_password;
		[DataMember]
		public int min_password_length;
		[DataMember]
		public int min_special_chars_in_password;
		[DataMember]
		public bool mix_case_required_in_password;
		[DataMember]
		public bool require_password;

		/// <summary>
		/// Checks the rules in order: not blank, length, digits, special characters, then case. It
		/// stops at the first failure, so the error names only that rule. require_password is never
		/// consulted.
		/// </summary>
		public bool MeetsRequirements(string password, out string error)
		{
			if (string.IsNullOrWhiteSpace(password))
			{
				error = "Password cannot be empty.";
				return false;
			}

			if (password.Length < min_password_length)
			{
				error = String.Format("The minimum number of characters allowed in the password is {0}.", min_password_length);
				return false;
			}

			// Counts digits anywhere in the password. With a minimum of 2, "a1b2" matches and
			// "a1bc" does not. A minimum of 0 always matches.
			System.Text.RegularExpressions.Regex numericRegex = new System.Text.RegularExpressions.Regex("(?:\\d.*){" + min_numbers_in_password.ToString() + ",}");

			if (!numericRegex.IsMatch(password))
			{
				error = String.Format("Password should contain at least {0} numeric characters.", min_numbers_in_password);
				return false;
			}

			// Counts characters outside ASCII letters and digits, so spaces and non-ASCII letters
			// count as special.
			System.Text.RegularExpressions.Regex charRegex = new System.Text.RegularExpressions.Regex("(?:[^a-zA-Z0-9].*){" + min_special_chars_in_password.ToString() + ",}");

			if (!charRegex.IsMatch(password))
			{
				error = String.Format("Password should contain at least {0} non alpha numeric characters.", min_special_chars_in_password);
				return false;
			}

			if (mix_case_required_in_password)
			{
				// Passes only if the password contains at least one ASCII lowercase and one ASCII
				// uppercase letter.
				System.Text.RegularExpressions.Regex caseRegex = new System.Text.RegularExpressions.Regex("(?=.*[a-z])(?=.*[A-Z])");

				if (!caseRegex.IsMatch(password))
				{
					error = String.Format("Password must have mixed case.");
					return false;
				}
			}

			error = null;
			return true;
		}
	}

	/// <summary>
	/// Password policy. When has_restrictions is false, any password that is not blank passes.
	/// </summary>
	[DataContract]
	[System.Reflection.Obfuscation(Exclude = true)]
	public class PasswordRequirements
	{
		[DataMember]
		public bool has_restrictions;

		[DataMember]
		public int min_numbers_in_password;
		[DataMember]
		public int min_password_length;
		[DataMember]
		public int min_special_chars_in_password;
		[DataMember]
		public bool mix_case_required_in_password;

		/// <summary>
		/// Unlike the other checker, this one evaluates every rule and reports all failures
		/// together.
		/// </summary>
		public bool MeetsRequirements(string password, out string error)
		{
			if (string.IsNullOrWhiteSpace(password))
			{
				error = "Password cannot be empty.";
				return false;
			}

			if (!has_restrictions)
			{
				error = null;
				return true;
			}

			bool pass_length = false;
			// A minimum of zero or less passes at once, whatever the regex result.
			bool pass_num = min_numbers_in_password <= 0;
			bool pass_special = min_special_chars_in_password <= 0;
			bool pass_case = !mix_case_required_in_password;

			if (password.Length >= min_password_length)
				pass_length = true;

			// With a minimum of 3, the pattern is "(?:\d.*){3,}", which needs three digits in any
			// positions.
			System.Text.RegularExpressions.Regex numericRegex = new System.Text.RegularExpressions.Regex("(?:\\d.*){" + min_numbers_in_password.ToString() + ",}");

			if (numericRegex.IsMatch(password))
				pass_num = true;

			System.Text.RegularExpressions.Regex charRegex = new System.Text.RegularExpressions.Regex("(?:[^a-zA-Z0-9].*){" + min_special_chars_in_password.ToString() + ",}");

			if (charRegex.IsMatch(password))
				pass_special = true;

			if (mix_case_required_in_password)
			{
				System.Text.RegularExpressions.Regex caseRegex = new System.Text.RegularExpressions.Regex("(?=.*[a-z])(?=.*[A-Z])");

				if (caseRegex.IsMatch(password))
					pass_case = true;
			}

			if (!pass_length || !pass_num || !pass_special || !pass_case)
			{
				error = GenerateError(pass_length, pass_num, pass_special, pass_case);
				return false;
			}

			error = null;
			return true;
		}

		/// <summary>
		/// Writes one line per failed rule, each ending in a newline, in the order length, numbers,
		/// special characters, case.
		/// </summary>
		private string GenerateError(bool min_length_met, bool min_numbers_met, bool min_special_met, bool mixed_case_met)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			if (!min_length_met)
				sb.AppendLine(String.Format("Password must have at least {0} characters!", min_password_length));

			if (!min_numbers_met)
				sb.AppendLine(String.Format("Password must have at least {0} numbers!", min_numbers_in_password));

			if (!min_special_met)
				sb.AppendLine(String.Format("Password must have at least {0} characters that aren't letters or numbers (such as !, @, $ etc)!", min_special_chars_in_password));

			if (!mixed_case_met)
				sb.AppendLine(String.Format("Password must have combination of upper and lower case letters!"));

			return sb.ToString();
		}
	}

	
}
