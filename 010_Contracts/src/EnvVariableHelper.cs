using System;

namespace Contracts
{
    public static class EnvVariableHelper
    {
        /// <summary>
        /// Returns false if not found, or equal to false|0, otherwise true
        /// </summary>
        /// <param name="setting_name"></param>
        /// <returns></returns>
        public static bool IsEnabled(string setting_name)
        {
            if (setting_name == null) return false;
            var setting = Environment.GetEnvironmentVariable(setting_name);

            if (setting == "1")
                return true;

            if (String.Equals(setting, "true", StringComparison.InvariantCultureIgnoreCase))
                return true;

            return false;
        }

        /// <summary>
        /// Returns true of not false|0, meaning if not found returns false
        /// </summary>
        /// <param name="setting_name"></param>
        /// <returns></returns>
        public static bool IsTruthy(string setting_name)
        {
            if (setting_name == null) return false;
            var setting = Environment.GetEnvironmentVariable(setting_name);

            if (setting == "0")
                return false;

            if (setting == "-1") //Special value that means global has set to false
                return false;

            if (String.IsNullOrWhiteSpace(setting))
                return false;

            if (String.Equals(setting, "false", StringComparison.InvariantCultureIgnoreCase))
                return false;

            return true;
        }
    }
}
