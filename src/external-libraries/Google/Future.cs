/*
 * Internal contract for an asynchronous result: a pending flag, a sign-in status code and the
 * result value.
 */
namespace Google {
  internal interface FutureAPIImpl<T> {
    bool Pending { get; }
    GoogleSignInStatusCode Status { get; }
    T Result { get; }
  }
}
