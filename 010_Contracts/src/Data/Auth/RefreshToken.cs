/*
 * Persists an issued refresh token: its subject, client, issue and expiry times, and the protected
 * ticket.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Contracts.Data.Auth
{
    public class RefreshToken
    {
        [Key]
        public string Id { get; set; }

        [Required]
        public string Subject { get; set; }

        [Required]
        [MaxLength(50)]
        public string ClientId { get; set; }

        public DateTime IssuedUtc { get; set; }

        public DateTime ExpiresUtc { get; set; }

        [Required]
        public string ProtectedTicket { get; set; }

        /// <summary>
        /// Uses a strict less-than against DateTime.UtcNow, so a token whose ExpiresUtc equals the
        /// current instant still counts as valid. ExpiresUtc must hold UTC for the comparison to be
        /// meaningful.
        /// </summary>
        public bool IsExpired()
        {
            return this.ExpiresUtc < DateTime.UtcNow;
        }
    }
}
