/*
 * Public choice of what happens when a free limit is reached.
 */
namespace GemBox.Imaging;

public enum FreeLimitReachedAction
{
    ThrowException = 0,
    Stop = 1,
    ContinueAsTrial = 2,
}
