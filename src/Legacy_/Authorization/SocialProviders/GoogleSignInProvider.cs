/*
 * Obtains a Google ID token for social login. GetAccessToken stores the caller's success and error
 * callbacks, sets the last login type to Google, installs a sign-in configuration that requests an
 * ID token if none is set yet, and starts the sign-in task. When that task ends,
 * OnAuthenticationFinished sends the result to one of the stored callbacks. Each call therefore
 * replaces the callbacks of any earlier call. On failure or cancellation the last login type goes
 * back to None.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Google;
using System.Threading.Tasks;

public class GoogleSignInProvider : ISocialProvider
{
	private Action<string> _onSuccess;
	private Action<int, string> _onError;
	private GoogleSignInConfiguration _configuration;
	private string _webClientID = "YOUR_GOOGLE_WEB_CLIENT_ID.apps.googleusercontent.com";
	
	public string GetAffiliateName()
	{
		return "google";
	}

	public void GetAccessToken(Action<string> onSuccess, Action<int, string> onError)
	{
        LocalClientSettingsService.Instance.LastLoginType = LoginType.Google;
		_onSuccess = onSuccess;
		_onError = onError;
		
		// The configuration is global to GoogleSignIn, so an existing one is kept and this
		// instance's configuration is built only the first time.
		if (GoogleSignIn.Configuration == null)
		{
		    this._configuration = new GoogleSignInConfiguration() { WebClientId = _webClientID, RequestIdToken = true, UseGameSignIn = false };
			GoogleSignIn.Configuration = _configuration;
		}	
		
		GoogleSignIn.DefaultInstance.SignIn().ContinueWith(OnAuthenticationFinished);
	}
	
	/// <summary>
	/// Failures report code 1000 and cancellation reports 1003, each through the error callback.
	/// Success passes only the user's IdToken.
	/// </summary>
	internal void OnAuthenticationFinished(Task<GoogleSignInUser> task)
	{
		if (task.IsFaulted)
		{
			using (IEnumerator<System.Exception> enumerator =
			task.Exception.InnerExceptions.GetEnumerator())
			{
                LocalClientSettingsService.Instance.LastLoginType = LoginType.None;
				if (enumerator.MoveNext())
				{
					Google.GoogleSignIn.SignInException error =
					(Google.GoogleSignIn.SignInException)enumerator.Current;
					_onError(1000, "Got Error: " + error.Status + " " + error.Message);
				}
				else
				{
					_onError(1000, "Got Unexpected Exception?!?" + task.Exception);
				}
			}
		}
		else if (task.IsCanceled)
		{
            LocalClientSettingsService.Instance.LastLoginType = LoginType.None;
            _onError(1003, "Canceled");
		}
		else
		{
			_onSuccess(task.Result.IdToken);
		}
	}
}
