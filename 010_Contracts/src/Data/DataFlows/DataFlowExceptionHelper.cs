/*
 * Gives data flow code one shared way to log problems and decide whether to abort. Each method
 * logs only when a logger is given, and aborts by throwing DataFlowException, so callers see one
 * exception type for errors and cancellation.
 */
using System;
using System.Threading;

namespace Contracts.Data.DataFlows {
    public static class DataFlowExceptionHelper {
        /// <summary>
        /// DataFlowException is not logged here. The throw only happens under FAIL_WITH_EXCEPTION
        /// and carries neither a message nor the original exception. Under any other behaviour the
        /// method returns and the caller continues.
        /// </summary>
        public static void HandleException(ILogger logger, Exception e, DataFlowErrorBehaviour error_behaviour, string method_name, string additional_message = "") {
            if(!(e is DataFlowException) && logger != null) {
                logger.LogException("Exception with " + method_name + " " + additional_message + ": ", e);
            }
            if(error_behaviour == DataFlowErrorBehaviour.FAIL_WITH_EXCEPTION) {
                throw new DataFlowException();
            }
        }

        /// <summary>
        /// The message is always logged, with null sent as "". Only LogLevel.Error can lead to a
        /// throw, and only under FAIL_WITH_EXCEPTION.
        /// </summary>
        public static void HandleErrorOrWarning(ILogger logger, string error_message, DataFlowErrorBehaviour error_behaviour, LogLevel log_level) {
            if(logger != null) {
                logger.LogMessage(error_message ?? "", log_level);
            }
            if(log_level != LogLevel.Error) {
                return;
            }
            if(error_behaviour == DataFlowErrorBehaviour.FAIL_WITH_EXCEPTION) {
                throw new DataFlowException();
            }
        }
        /// <summary>
        /// Unlike the methods above, this always throws, and the message goes into the exception as
        /// well.
        /// </summary>
        public static void LogErrorAndThrow(string message, ILogger logger) {
            if(logger != null) {
                logger.LogMessage(message, LogLevel.Error);
            }
            throw new DataFlowException(message);
        }

        /// <summary>
        /// A requested cancellation is logged at General level and raised as DataFlowException, not
        /// OperationCanceledException.
        /// </summary>
        public static void CheckForUserCancel(CancellationToken ct, ILogger logger, string data_flow_name = "data flow") {
            if(ct.IsCancellationRequested) {
                if(logger != null) {
                    logger.LogMessage("Cancellation of execution of " + data_flow_name + " was requested.", LogLevel.General);
                }
                throw new DataFlowException();
            }
        }
    }
}
