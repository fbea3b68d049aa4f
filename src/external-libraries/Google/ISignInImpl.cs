/*
 * Internal contract for sign-in: interactive and silent sign-in that return futures, debug
 * logging, sign-out and disconnect.
 */
namespace Google
{
    internal interface ISignInImpl
    {
        Future<GoogleSignInUser> SignIn();
        Future<GoogleSignInUser> SignInSilently();
        void EnableDebugLogging(bool flag);
        void SignOut();
        void Disconnect();
    }
}
