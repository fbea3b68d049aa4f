// Stand-in for the Google Sign-In plug-in's managed half (Google namespace), compiled into the
// client beside the plug-in's files in src/external-libraries/Google: a sign-in stand-in for one
// local test user, whose id token is "google-test-user".
using System;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken;
        public bool UseGameSignIn;
    }

    public class GoogleSignInUser
    {
        public string IdToken { get; internal set; }
    }

    public class Future<T>
    {
        private readonly FutureAPIImpl<T> _impl;

        internal Future(FutureAPIImpl<T> impl) => _impl = impl;

        public bool Pending => _impl.Pending;
        public GoogleSignInStatusCode Status => _impl.Status;
        public T Result => _impl.Result;

        /// <summary>A task that ends when the future does: its result, or a SignInException with the status.</summary>
        internal Task<T> WaitForResult()
        {
            var source = new TaskCompletionSource<T>();
            void Check()
            {
                if (Pending) UnityEngine.EngineLoop.RunOnMainThread(Check);
                else if (Status == GoogleSignInStatusCode.Canceled) source.SetCanceled();
                else if (Status == GoogleSignInStatusCode.Success || Status == GoogleSignInStatusCode.SuccessCached) source.SetResult(Result);
                else source.SetException(new GoogleSignIn.SignInException(Status));
            }
            Check();
            return source.Task;
        }
    }

    public class GoogleSignIn
    {
        public class SignInException : Exception
        {
            internal SignInException(GoogleSignInStatusCode status) : base("Sign-in failed: " + status) => Status = status;

            public GoogleSignInStatusCode Status { get; }
        }

        private static GoogleSignIn _instance;
        private readonly ISignInImpl _impl = new LocalTestUserSignIn();

        public static GoogleSignInConfiguration Configuration { get; set; }

        public static GoogleSignIn DefaultInstance => _instance ??= new GoogleSignIn();

        public Task<GoogleSignInUser> SignIn() => _impl.SignIn().WaitForResult();

        private class LocalTestUserSignIn : ISignInImpl, FutureAPIImpl<GoogleSignInUser>
        {
            private GoogleSignInUser _user;

            /// <summary>
            /// Never pending, so a sign-in ends on the first check, whereas the plug-in's future
            /// waits for Google's answer.
            /// </summary>
            public bool Pending => false;
            public GoogleSignInStatusCode Status => _user != null ? GoogleSignInStatusCode.Success : GoogleSignInStatusCode.DeveloperError;
            public GoogleSignInUser Result => _user;

            public Future<GoogleSignInUser> SignIn()
            {
                if (Configuration != null && Configuration.RequestIdToken)
                    _user = new GoogleSignInUser { IdToken = "google-test-user" };
                return new Future<GoogleSignInUser>(this);
            }

            public Future<GoogleSignInUser> SignInSilently() => SignIn();
            /// <summary>
            /// Ignored here, so no logging is switched on.
            /// </summary>
            public void EnableDebugLogging(bool flag) { }
            public void SignOut() => _user = null;
            public void Disconnect() => _user = null;
        }
    }
}
