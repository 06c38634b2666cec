/*
 * Declares three internal result enums, for web authentication, share editing and platform
 * choosing, each ending with Error.
 */
namespace SyriNor.Business
{
    enum WebAuthenticationStatus
    {
        Success,
        UserCanceled,
        UserDenied,
        Error
    }

    enum ShareEditStatus
    {
        Completed,
        UserCanceled,
        Error
    }
    enum ChoosePlatformStatus
    { 
        Completed,
        UserCanceled,
        Error 
    }
}
