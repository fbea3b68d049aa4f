/*
 * Handles the social page's buttons: four open fixed external pages through
 * Utilities.OpenLinkInNewWindow, one opens a prefilled mail draft, and one logs the player out
 * through LoginManager. None of the handlers uses its bool argument.
 */
using System;
using UnityEngine;

public class SettingsViewSocialPageController<TModel> : Controller<TModel> where TModel : Model
{
	public void OnRateUsClick(bool active)
	{
		Utilities.OpenLinkInNewWindow("www.gamesite.example");
	}

	public void OnJoinUsFBClick(bool active)
	{
		Utilities.OpenLinkInNewWindow("https://m.facebook.com/ExampleCardGamePage");
	}

	public void OnYouTubeClick(bool active)
	{
		Utilities.OpenLinkInNewWindow("https://m.youtube.com/#/c/examplechannel");
	}

	public void OnForumClick(bool active)
	{
		Utilities.OpenLinkInNewWindow("http://forum.gamesite.example/");
	}

	public void OnSupportClick(bool active)
	{
		string address = "mobile@gamesite.example";
		// Subject and body both pass through Uri.EscapeDataString, so spaces, pipes and other
		// reserved characters stay inside their mailto query parameters.
		string subject = Uri.EscapeDataString(Application.productName);
		// The body is one line of device facts, from device type to graphics memory size,
		// separated by " | ".
		string body = Uri.EscapeDataString(string.Concat(new object[]
		{
			SystemInfo.deviceType,
			" | ",
			SystemInfo.deviceModel,
			" | ",
			SystemInfo.operatingSystem,
			" | ",
			SystemInfo.operatingSystemFamily,
			" | ",
			SystemInfo.processorType,
			" | ",
			SystemInfo.processorCount,
			" | ",
			SystemInfo.processorFrequency,
			" | ",
			SystemInfo.systemMemorySize,
			" | ",
			SystemInfo.graphicsMemorySize
		}));
		Application.OpenURL(string.Concat(new string[]
		{
			"mailto:",
			address,
			"?subject=",
			subject,
			"&body=",
			body
		}));
	}

	public void OnLogoutClick(bool active)
	{
		Singleton<LoginManager>.Instance.LogOut();
	}
}
