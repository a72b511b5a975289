using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using Contracts.Data.Converters;
using Newtonsoft.Json;

namespace Contracts.Data {
    public static class RoleAccess {

        /// <summary>
        /// Update the values of the access values.  This is used by the Role Change API, but is broken out separately so 
        /// that it can be tested.
        /// </summary>
        /// <param name="val">0 - none, 1 allow, 2 deny</param>
        /// <param name="role"></param>
        /// <param name="allowed"></param>
        /// <param name="denied"></param>
        public static void UpdateRole(int val, RoleAccessType role, ref RoleAccessType allowed, ref RoleAccessType denied) {
            // Flags are only added: a zero leaves both sets unchanged, and an earlier allow or
            // deny is never removed here.
            if (val == 1) {
                allowed |= role;
            }
            else if (val == 2) {
                denied |= role;
            }
        }

        public static int GetAccessValue (RoleAccessType looking_for, RoleAccessType allowed, RoleAccessType denied) {
            // Deny is checked first, so a flag present in both sets reads as denied. For a
            // combined request every flag must be present, so partial coverage reads as none.
            if ((denied & looking_for) == looking_for) {
                return 2;
            }
            if ((allowed & looking_for) == looking_for) {
                return 1;
            }
            return 0;
        }

        public static RoleAccessType GetFullAccess () {
            RoleAccessType result = RoleAccessType.None;
            // ORs every defined enum value, so newly added flags are included without further
            // change.
            foreach (RoleAccessType ra in Enum.GetValues(typeof(RoleAccessType))) {
                result = result | ra;
            }
            return result;
        }

        public static RoleAccessType GetAllowedReadOnlyWebUserAccess() {
            return RoleAccessType.List | RoleAccessType.Read | RoleAccessType.CanLeaveNotes;
        }

        public static RoleAccessType GetDeniedReadOnlyWebUserAccess() {
            return RoleAccessType.Write | RoleAccessType.Report | RoleAccessType.CreateFolders | RoleAccessType.CreateFiles | RoleAccessType.CreateProjects
                | RoleAccessType.CanUpdateAttributes | RoleAccessType.CreateTDProjects | RoleAccessType.Admin | RoleAccessType.CanUnlink | RoleAccessType.CanPublish
                | RoleAccessType.CreateTasks | RoleAccessType.AssignTasks | RoleAccessType.EditTasks | RoleAccessType.DeleteTasks
                | RoleAccessType.ViewTDProjects | RoleAccessType.OpenTDProjects | RoleAccessType.ShareTDProjects | RoleAccessType.CanManageTeams
                | RoleAccessType.CanCreateWebDrop | RoleAccessType.CanCreateIssueSet | RoleAccessType.CanModifyIssueSet | RoleAccessType.CanIssueIssueSet
                | RoleAccessType.CanReadForum | RoleAccessType.CanWriteForum | RoleAccessType.CanModerateForum | RoleAccessType.CanViewIssueTickets
                | RoleAccessType.CanEditIssueTickets;
        }

        /// <summary>
        /// This method converts an int value to the RoleAccessType literal representation
        /// for json serialization purposes.
        /// <param name="u_access">RoleAccessType value to be serialized</param>
        /// </summary>
        /// <returns>
        /// A string representation for web api integration.
        /// </returns>
        public static string GetAccessString (RoleAccessType u_access) {
            string result = "";

            List<RoleAccessType> access_enums = new List<RoleAccessType>();
            foreach (RoleAccessType ra in Enum.GetValues(typeof(RoleAccessType))) {
                // Keeps each defined value fully contained in the input; a None value of zero, if
                // defined, always matches.
                if ((ra & u_access) == ra) {
                    access_enums.Add(ra);
                }
            }

            for (int i = 0; i < access_enums.Count; i++) {

                string ar_description;

                // Check if there is a value set in the 'Description' attribute and use it
                var member = typeof(RoleAccessType).GetMember(access_enums[i].ToString()).FirstOrDefault();
                // Members that cannot be found add nothing to the result.
                if (member != null) {
                    var attributes = (DescriptionAttribute[])member.GetCustomAttributes(typeof(DescriptionAttribute), false);

                    if (attributes.Length == 0) {
                        ar_description = access_enums[i].ToString();
                    }
                    else {
                        ar_description = attributes[0].Description;
                    }

                    result += ar_description;

                    if (i != access_enums.Count - 1) {
                        result += ", ";
                    }
                }
            }
            return result;
        }

        public static bool CanAccess(RoleAccessType user_access, RoleAccessType desired_access) {

            // include an exact match.
            if ((user_access & desired_access) == desired_access) {
                return true;
            }

            // if there isn't an exact match, then to be possible the user must be looking 
            // for list, can publish or forum.

            if (desired_access == RoleAccessType.Read) {
                return false;
            }

            if (desired_access == RoleAccessType.Write) {
                return false;
            }

            // If they're an admin on the project, they can do everything except read and write.
            if ((user_access & RoleAccessType.Admin) == RoleAccessType.Admin) {
                return true;
            }

            if (desired_access == RoleAccessType.List) {
                // if the person can read, they can list it.
                if ((user_access & RoleAccessType.Read) == RoleAccessType.Read) {
                    return true;
                }
                // if the person can run reports, they can list it.
                if ((user_access & RoleAccessType.Report) == RoleAccessType.Report) {
                    return true;
                }
                // if the person can write, they can list it.
                if ((user_access & RoleAccessType.Write) == RoleAccessType.Write) {
                    return true;
                }
            }
            else if (desired_access == RoleAccessType.CanPublish) {
                if ((user_access & RoleAccessType.Admin) == RoleAccessType.Admin) {
                    return true;
                }
            }
            else if (desired_access == RoleAccessType.CanReadForum || desired_access == RoleAccessType.CanWriteForum) {
                if ((user_access & RoleAccessType.CanModerateForum) == RoleAccessType.CanModerateForum) {
                    return true;
                }
            }
            else if (desired_access == RoleAccessType.CanModerateForum) {
                if ((user_access & RoleAccessType.Admin) == RoleAccessType.Admin) {
                    return true;
                }
            }
            else if (desired_access == RoleAccessType.Report) {
                //These following requests have to be mapped to List + Read/Write if user has access rights authorized by Admin
                if ((user_access & RoleAccessType.Read) == RoleAccessType.Read) {
                    return true;
                }
                if ((user_access & RoleAccessType.Write) == RoleAccessType.Write) {
                    return true;
                }
            }
            else if (desired_access == RoleAccessType.CanManageTeams) {
                if ((user_access & RoleAccessType.Admin) == RoleAccessType.Admin) {
                    return true;
                }
            }
            else if (desired_access == RoleAccessType.CanViewIssueTickets && user_access.HasFlag(RoleAccessType.CanEditIssueTickets)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The default access flags for projects
        /// </summary>
        /// <returns></returns>
        public static RoleAccessType GetProjectAccessors () {
            return RoleAccessType.List | RoleAccessType.Read | RoleAccessType.Write | RoleAccessType.Report | RoleAccessType.CreateFolders | RoleAccessType.CreateFiles
                | RoleAccessType.CreateProjects | RoleAccessType.CanLeaveNotes | RoleAccessType.CanUpdateAttributes | RoleAccessType.CreateTDProjects | RoleAccessType.Admin
                | RoleAccessType.CanPublish | RoleAccessType.CreateTasks | RoleAccessType.AssignTasks | RoleAccessType.EditTasks | RoleAccessType.DeleteTasks
                | RoleAccessType.ViewTDProjects | RoleAccessType.OpenTDProjects | RoleAccessType.ShareTDProjects | RoleAccessType.CanManageTeams
                | RoleAccessType.CanCreateWebDrop | RoleAccessType.CanCreateIssueSet | RoleAccessType.CanModifyIssueSet | RoleAccessType.CanIssueIssueSet
                | RoleAccessType.CanReadForum | RoleAccessType.CanWriteForum | RoleAccessType.CanModerateForum | RoleAccessType.CanViewIssueTickets
                | RoleAccessType.CanEditIssueTickets;
        }

        /// <summary>
        /// This is a specialized request so that the UI can display only project-type options.
        /// It does not really mean anything, it's used on the display.
        /// </summary>
        /// <returns></returns>
        public static RoleAccessType GetTDProjectAccessors () {
            return RoleAccessType.ViewTDProjects | RoleAccessType.OpenTDProjects | RoleAccessType.ShareTDProjects;
        }

        /// <summary>
        /// The default access flags for folders
        /// </summary>
        /// <returns></returns>
        public static RoleAccessType GetFolderAccessors () {
            // Unlike projects, folders omit project creation, attribute updates, task, team, web
            // drop, issue set, forum and ticket flags.
            return RoleAccessType.List | RoleAccessType.Read | RoleAccessType.Write | RoleAccessType.Report | RoleAccessType.CreateFolders | RoleAccessType.CreateFiles
                | RoleAccessType.CanLeaveNotes | RoleAccessType.CreateTDProjects | RoleAccessType.Admin | RoleAccessType.CanPublish
                | RoleAccessType.ViewTDProjects | RoleAccessType.OpenTDProjects | RoleAccessType.ShareTDProjects;
        }
    }
}
