/*
 * Supplies an affiliate name and fetches an access token through callbacks; the error callback
 * receives an int and a string.
 */
using System;

public interface ISocialProvider
{
    string GetAffiliateName();

    void GetAccessToken(Action<string> onSuccess, Action<int, string> onError);
}
