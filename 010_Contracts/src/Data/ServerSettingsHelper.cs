/*
 * Describes two naming-rule server settings. Each has a setting key, a display name, a description
 * and a private list of choices that pair a label with a stored string value. The free-text prompt
 * setting derives its stored values from its own enum, and GetValue turns a stored string back
 * into that enum, with a fallback for input it cannot parse.
 */
using System;
using System.Collections.Generic;
using Contracts.Configuration;
using System.Data.Common;
using Contracts.Data.Settings;
using System.Runtime.Serialization;
using System.Reflection;
using static Contracts.Data.ProjectRecordMapSetting;
using Contracts.Data.FileNaming;

namespace Contracts.Data
{    
    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ChoiceServerItem
    {
        /// <summary>
        /// Both start empty rather than null; ToString returns the label, name.
        /// </summary>
        public string name = "";
        public string value = "";

        public override string ToString()
        {
            return name;
        }
    }

    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FreeTextPromptBehaviourServerSetting
    {
        public enum FreeTextPromptBehaviourValue { ExcludeCADPublishing, Always, Never }

        /// <summary>
        /// Each value is the enum member's integer written as text: ExcludeCADPublishing is 0,
        /// Always is 1 and Never is 2, from the default enum numbering.
        /// </summary>
        public static String CHOICE_NOT_FOR_PUBLISHING  = String.Format("{0}", (int)FreeTextPromptBehaviourValue.ExcludeCADPublishing);
        public static String CHOICE_ALWAYS              = String.Format("{0}", (int)FreeTextPromptBehaviourValue.Always);
        public static String CHOICE_NEVER               = String.Format("{0}", (int)FreeTextPromptBehaviourValue.Never);

        private readonly IEnumerable<ChoiceServerItem> _choices;
        public FreeTextPromptBehaviourServerSetting()
        {
            // The choice order matches the enum order, so the first choice is also the value
            // GetValue falls back to.
            _choices = new ChoiceServerItem[]
            {
                new ChoiceServerItem() { name = "Prompt except for CAD Publishing", value = CHOICE_NOT_FOR_PUBLISHING },
                new ChoiceServerItem() { name = "Always Prompt", value = CHOICE_ALWAYS },
                new ChoiceServerItem() { name = "Never Prompt", value = CHOICE_NEVER }
            };
        }

        public string SettingName => "NamingRules.FreeTextPromptBehaviour";
        public string DisplayName => "Free text prompt behaviour";
        public string Description => "This setting determines whether a prompt is displayed to provide a value for the free text component of the rule. The initial value of the free text component will always be the file name, regardless of this setting.";

        /// <summary>
        /// Enum.TryParse with ignoreCase accepts either a member name such as "always" or its
        /// number as text such as "1". Null, empty or unrecognised input returns
        /// ExcludeCADPublishing.
        /// </summary>
        public static FreeTextPromptBehaviourValue GetValue(string value)
        {
            FreeTextPromptBehaviourValue ret_val;
            if (!Enum.TryParse<FreeTextPromptBehaviourValue>(value, true, out ret_val))
                return FreeTextPromptBehaviourValue.ExcludeCADPublishing;

            return ret_val;
        }
    }

    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeValuePriorityServerSetting
    {
        /// <summary>
        /// Stored values are the plain strings "0" and "1"; unlike the free-text setting, no enum
        /// or parser comes with them.
        /// </summary>
        public const string CHOICE_ATTRIBUTE = "0";
        public const string CHOICE_FILE_NAME = "1";

        private readonly IEnumerable<ChoiceServerItem> _choices;
        public AttributeValuePriorityServerSetting()
        {
            // Attribute values come first in the list with value "0", and file name second with
            // value "1".
            _choices = new ChoiceServerItem[]
            {
                new ChoiceServerItem() { name = "Attribute values", value = CHOICE_ATTRIBUTE },
                new ChoiceServerItem() { name = "File name", value = CHOICE_FILE_NAME },

            };
        }

        public string SettingName => "NamingRules.AttributeValuePriority";
        public string DisplayName => "Naming rule value priority";
        public string Description => "This setting determines which value takes precedence when processing file naming rules.";

    }
}
