/*
 * Stores a registered API client: its credentials, active flag, refresh-token lifetime, allowed
 * origin, application type and owning user. Data annotations mark the key, the required fields and
 * the length limits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace Contracts.Data.Auth
{
    public class Client
    {
        [Key]
        public string Id { get; set; }

        [Required]
        public string Secret { get; set; }

        [Required]
        [MaxLength(100)]
        public string Name { get; set; }

        public bool Active { get; set; } = true;

        public int RefreshTokenLifeTime { get; set; } = 24;

        [MaxLength(100)]
        public string AllowedOrigin { get; set; } = "*";

        public ApplicationTypes ApplicationType { get; set; }

        public EntityID UserID { get; set; }

        public UserInfo User { get; set; }

        /// <summary>
        /// Returns empty only when both Id and Secret are blank. Otherwise it encodes "Id:Secret"
        /// as UTF-8 and then Base64, so Id "abc" and Secret "xyz" give "YWJjOnh5eg==". A single
        /// blank part is still encoded, as in "abc:".
        /// </summary>
        public string GetApplicationClientId()
        {
            if (string.IsNullOrWhiteSpace(Id) && string.IsNullOrWhiteSpace(Secret))
            {
                return string.Empty;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(Id + ":" + Secret));
        }
    }
}
