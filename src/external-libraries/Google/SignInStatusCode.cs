namespace Google
{
    /// <summary>
    /// SuccessCached is -1 and Success is 0, so a default value reads as Success. The two success
    /// codes are zero or negative, and every failure code is positive, from 1 to 9.
    /// </summary>
    public enum GoogleSignInStatusCode
    {
        //
        // Summary:
        //     The sign in was cached.
        SuccessCached = -1,
        //
        // Summary:
        //     The sign in was successful.
        Success = 0,
        //
        // Summary:
        //     ApiNotConnected was received.
        ApiNotConnected = 1,
        //
        // Summary:
        //     The user canceled the signin process.
        Canceled = 2,
        //
        // Summary:
        //     The sign in was interrupted.
        Interrupted = 3,
        //
        // Summary:
        //     The user has selected an invalid account (if the consumer configured a whitelist).
        InvalidAccount = 4,
        //
        // Summary:
        //     The sign in timed out.
        Timeout = 5,
        //
        // Summary:
        //     A programmer error occured, such as incorrect configuration.
        DeveloperError = 6,
        //
        // Summary:
        //     An internal error occured.
        InternalError = 7,
        //
        // Summary:
        //     A network error occured.
        NetworkError = 8,
        //
        // Summary:
        //     An error occurred.
        Error = 9
    }
}
