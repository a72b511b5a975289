/*
 * Three role access states; 0 is undefined, so an unset int reads as undefined.
 */
namespace Contracts.Constants
{
    public static class RoleAccessConstants
    {
        public const int ACCESS_UNDEFINED = 0;
        public const int ACCESS_ALLOWED = 1;
        public const int ACCESS_DENIED = 2;
    }
}
