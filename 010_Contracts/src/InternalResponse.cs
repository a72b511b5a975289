/*
 * Wraps a payload with a success flag; the two static factories only fix that flag, so failure
 * responses still carry data of the same type.
 */
namespace Contracts
{
    public class InternalResponse<T>
    {
        public bool Success { get; }
        public T Data { get; }

        public InternalResponse(T data, bool success)
        {
            Success = success;
            this.Data = data;
        }

        public static InternalResponse<T> CreateSuccessResponse(T data)
        {
            return new InternalResponse<T>(data, true);
        }

        public static InternalResponse<T> CreateFailureResponse(T data)
        {
            return new InternalResponse<T>(data, false);
        }
    }
}
