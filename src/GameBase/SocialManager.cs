using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
namespace GameBase
{
	public class SocialManager : MonoBehaviour {
		public static SocialManager instance;

		public bool shouldShare;

		public string TwitterURL = "http://twitter.com/intent/tweet";
		public string TwitterLanguage = "en";
		public string TwitterNameParameter = "Check out this app!";

		//all the permissions i want to read at from the person logging in.
		readonly List<string> standardPermissions = new List<string>() { "public_profile", "email"};

		private void Awake(){
			// Set before any SDK call, so other scripts can reach this object through instance as
			// soon as Awake has run.
			instance = this;
			if (!FB.IsInitialized) {
				// Initialize the Facebook SDK
				AnalyticsManager.instance.LogDesignEvent("FB:Init:start");
				// Init finishes asynchronously, and InitCallback runs when it is done, whether it
				// succeeded or failed.
				FB.Init(InitCallback, OnHideUnity);
			} else {
				// Already initialized, signal an app activation App Event
				AnalyticsManager.instance.LogDesignEvent("FB:ActivateApp");
				FB.ActivateApp();
			}
		}

		void InitCallback()
		{
			if (FB.IsInitialized) {
				AnalyticsManager.instance.LogDesignEvent("FB:Init:success");
				// Signal an app activation App Event
				AnalyticsManager.instance.LogDesignEvent("FB:ActivateApp");
				FB.ActivateApp();
				// Any restored session is dropped, so each launch starts signed out and
				// FacebookLogin asks again.
				if (FB.IsLoggedIn) {
					FB.LogOut ();
				}

			} else {
				AnalyticsManager.instance.LogDesignEvent("FB:Init:failed");
				Debug.LogError("Facebook initialize failed");
			}
		}

		private void OnHideUnity(bool isGameShown)
		{
		}

		//Login into FB
		public void FacebookLogin()
		{
			FB.LogInWithReadPermissions(standardPermissions, AuthCallback);
		}

		//back from login
		void AuthCallback(ILoginResult result) {
			if (FB.IsLoggedIn) {
				// AccessToken class will have session details
				var aToken = AccessToken.CurrentAccessToken;
				// Print current access token's User ID
				Debug.Log("HZ >> AccessToken.UserId: " + aToken.UserId);
				// Print current access token's granted permissions
				foreach (string perm in aToken.Permissions) {
					Debug.Log("HZ >> AccessToken.Permission: " + perm);
				}

				// Sharing starts straight after a successful login; a cancelled login shares
				// nothing.
				FacebookShare ();
			} else {
				Debug.Log("User cancelled login");
			}
		}

		//FB Logout
		public void FacebookLogout()
		{
			FB.LogOut();
		}

		//Facebook POST Messaging
		public void FacebookShare()
		{
			AnalyticsManager.instance.LogDesignEvent("FB:ShareLink:start");
			FB.ShareLink(new Uri(MyGameURL()),
				"Check it out!",
				"I just scored " + UserPrefs.BestDistance,
				null,
				ShareCallback);
		}

		void ShareCallback(IShareResult result)
		{	
			AnalyticsManager.instance.LogDesignEvent("FB:ShareLink:Result" + result.RawResult);

			// Cancelled and failed shares both go under Error; a cancel can leave Error empty.
			if (result.Cancelled || !String.IsNullOrEmpty(result.Error)){
				AnalyticsManager.instance.LogDesignEvent("FB:ShareLink:Error"+result.Error);
			}
			else if (!String.IsNullOrEmpty(result.PostId))
			{
				AnalyticsManager.instance.LogDesignEvent("FB:ShareLink:PostID" + result.PostId);
			}
			else
			{
				// Reached when the share succeeded but returned no post id.
				AnalyticsManager.instance.LogDesignEvent("FB:ShareLink:Posted");
				Debug.Log("HZ >> ShareLink success!");
			}
		}

		//Twitter Messaging
		public void Tweet()
		{
			AnalyticsManager.instance.LogDesignEvent("Tweet:OpenURL:"+ MyGameURL());
			//open the twitter app if available
			TwitterNameParameter = "I just scored " + UserPrefs.BestDistance + " in this game";
			// Text and link are escaped together as one query value, so spaces and the newline
			// survive in the URL.
			Application.OpenURL(TwitterURL + "?text=" + WWW.EscapeURL(TwitterNameParameter + "\n" + MyGameURL()));
		}

		//Facebook GAME_REQUEST
		public void FacebookGameRequest()
		{
			FB.AppRequest(
				"Hey! Come and play this awesome game!",           // message
				null,									  // recipients
				null,                                     // filters
				null,                        // excluded
				null,                               // max recipients
				string.Empty,                              // data
				"Awesome Game",                                  // title
				callback: null);
		}

		//Facebook APP_INVITES
		public void FacebookInvite()
		{
			FB.Mobile.AppInvite(
				new Uri(MyGameURL()), // appLinkUrl
				null,                  // previewImageUrl
				null);      // callback
		}

		public void GetFriendsPlayingThisGame()
		{
			string query = "/me/friends";
			FB.API(query, HttpMethod.GET, result => {
				var dictionary = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(result.RawResult);
				var friendsList = (List<object>)dictionary["data"];
			},null);
		}

		/// <summary>
		/// The same store link is used by the link share, the tweet and the invite.
		/// </summary>
		string MyGameURL() {
			return "https://play.google.com/store/apps/details?id=com.ralvilia.bikeflip.tophero";
		}

	}
}
