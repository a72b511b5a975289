/*
 * Keeps active session records keyed by client ID: register one, update its job and folder, remove
 * one or clear them all, and read them back.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IActiveSessionService
    {
        void RegisterSessionData(ActiveSession session);
        void UpdateSessionData(Guid client_id, EntityID job_id, EntityID folder_id);
        void RemoveSessionData(Guid client_id);
        void ClearAllSessions();
        IEnumerable<ActiveSession> GetActiveSessions();
        ActiveSession GetActiveSession(Guid client_id);
    }

}
