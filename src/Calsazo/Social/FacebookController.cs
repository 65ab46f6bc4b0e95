/*
 * Wraps the Facebook Unity SDK: initialization, login with publish permissions, Graph API posts,
 * app token requests, share dialogs and app links. Every asynchronous result passes through
 * ProcessResult, which splits it into cancelled, failed or successful, and success wraps the raw
 * SDK result in one of the nested Result types. Login stores the access token that the later Graph
 * posts send, so the posting methods depend on a prior successful login. Init reports completion
 * only from the SDK's own init callback.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Calsazo.Social
{
	public class FacebookController : Controller<FacebookController>
	{
		#region Attributes

		[SerializeField]
		private string appSecret;
		/// <summary>
		/// Set only on the success path of Login; until then the posting methods send a null token
		/// value.
		/// </summary>
		private	string accessToken;

		#endregion

		#region Properties

		/// <summary>
		/// False in the editor even when the build target is one of the listed platforms.
		/// </summary>
		public static bool IsAvailable
		{
			get
			{
				return 
					(
						!Application.isEditor &&
						(
							Application.platform == RuntimePlatform.Android ||
							Application.platform == RuntimePlatform.IPhonePlayer || 
							Application.platform == RuntimePlatform.WebGLPlayer
						)
					);
			}
		}

		public string AppSecret
		{
			get { return appSecret; }
			set { appSecret = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// InitCompleted is deferred until FB.Init calls back, so completion waits for the SDK.
		/// </summary>
		public override void Init()
		{
			// Perform initialization
			Init(() => 
				{
					InitCompleted();
				});
		}

		/// <summary>
		/// Nothing here is asynchronous, so completion is reported right after base loading.
		/// </summary>
		public override void Load()
		{
			// Load
			base.Load();

			// Load completed
			LoadCompleted();
		}

		private void Init(Action callback)
		{
			// Initialize FB SDK
			FB.Init(() =>
				{
					// Callback
					callback();
				});
		}

		/// <summary>
		/// Passes null permissions to the SDK login.
		/// </summary>
		public void Login(Action callback, ErrorHandler errorCallback)
		{
			// Login
			Login(null, callback, errorCallback);
		}

		/// <summary>
		/// The token is stored before the callback runs, so the callback can post right away.
		/// </summary>
		public void Login(IEnumerable<string> permissions, Action callback, ErrorHandler errorCallback)
		{
			// Login
			FB.LogInWithPublishPermissions(permissions, result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Store token
							accessToken = result.AccessToken.TokenString;

							// Callback
							callback();
						}, errorCallback);
				});
		}

		public void Logout()
		{
			// Logout
			FB.LogOut();
		}

		/// <summary>
		/// Posts the message to the logged-in user's feed through the Graph path me/feed.
		/// </summary>
		public void ShareOnWall(string message, Action<GraphResult> callback, ErrorHandler errorCallback)
		{
			// Create parameters
			var parameters = new Dictionary<string, string>
			{
				{"message", message},
				{"access_token", accessToken}
			};

			// Request
			FB.API("me/feed", HttpMethod.POST, result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Callback
							callback(new GraphResult(result));
						}, errorCallback);
				}, parameters);
		}

		/// <summary>
		/// The page id is put into the path, so "123" becomes "123/feed".
		/// </summary>
		public void ShareOnPage(string pageId, string message, Action<GraphResult> callback, ErrorHandler errorCallback)
		{
			// Create parameters
			var parameters = new Dictionary<string, string>
			{
				{"message", message},
				{"access_token", accessToken}
			};

			// Request
			FB.API(string.Format("{0}/feed", pageId), HttpMethod.POST, result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Callback
							callback(new GraphResult(result));
						}, errorCallback);
				}, parameters);
		}

		/// <summary>
		/// Uploads the raw image bytes as multipart form data in a WWWForm, with caption, no_story
		/// and token fields.
		/// </summary>
		public void SharePhotoOnPage(string pageId, byte[] image, string message, Action<GraphResult> callback, ErrorHandler errorCallback)
		{
			// Create parameters
			var form = new WWWForm();
			form.AddBinaryData("source", image);
			form.AddField("caption", message);
			form.AddField("no_story", "false");
			form.AddField("access_token", accessToken);

			// Request
			FB.API(string.Format("{0}/photos", pageId), HttpMethod.POST, result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Callback
							callback(new GraphResult(result));
						}, errorCallback);
				}, form);
		}

		/// <summary>
		/// Same photos endpoint as the byte overload, but the image is given as a url parameter.
		/// </summary>
		public void SharePhotoOnPage(string pageId, string imageUrl, string message, Action<GraphResult> callback, ErrorHandler errorCallback)
		{
			// Create parameters
			var parameters = new Dictionary<string, string>
			{
				{"url", imageUrl},
				{"caption", message},
				{"no_story", "false"},
				{"access_token", accessToken},
			};

			// Request
			FB.API(string.Format("{0}/photos", pageId), HttpMethod.POST, result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Callback
							callback(new GraphResult(result));
						}, errorCallback);
				}, parameters);
		}

		/// <summary>
		/// The client credentials grant sends the app id and secret; an empty secret fails at once,
		/// without any request.
		/// </summary>
		public void GetAppToken(Action<GraphResult> callback, ErrorHandler errorCallback)
		{
			// Check secret
			if (string.IsNullOrEmpty(appSecret))
			{
				// Callback
				errorCallback(this, "No appSecret set.", "No appSecret set.");
				return;
			}

			// Create parameters
			var parameters = new Dictionary<string, string>
			{
				{"client_id", FB.AppId},
				{"client_secret", appSecret},
				{"grant_type", "client_credentials"}
			};

			// Request
			FB.API("oauth/access_token", HttpMethod.POST, result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Callback
							callback(new GraphResult(result));
						}, errorCallback);
				}, parameters);
		}

		public void ShareFeedAsOverlay(string linkUrl, string linkName, Action<ShareResult> callback, ErrorHandler errorCallback)
		{
			// Create uri
			var uri = new Uri(linkUrl);

			// Share feed as overlay
			FB.FeedShare(string.Empty, uri, linkName, string.Empty, string.Empty, null, string.Empty, result =>
				{
					// Process result
					ProcessResult(result, () => 
						{
							// Callback
							callback(new ShareResult(result));
						}, errorCallback);
				});
		}

		public void ShareLinkAsOverlay(string contentURL, Action<ShareResult> callback, ErrorHandler errorCallback)
		{
			// Share link as overlay
			FB.ShareLink(new Uri(contentURL), string.Empty, string.Empty, null, result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Callback
							callback(new ShareResult(result));
						}, errorCallback);
				});
		}

		/// <summary>
		/// Uses the SDK's mobile-only API, reached through FB.Mobile.
		/// </summary>
		public void FetchDeferredAppLinkData(Action<AppLinkResult> callback, ErrorHandler errorCallback)
		{
			// Fetch deferred app link
			FB.Mobile.FetchDeferredAppLinkData(result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Callback
							callback(new AppLinkResult(result));
						}, errorCallback);
				});
		}

		public void GetAppLink(Action<AppLinkResult> callback, ErrorHandler errorCallback)
		{
			// Fetch deferred app launch link
			FB.GetAppLink(result =>
				{
					// Process result
					ProcessResult(result, () =>
						{
							// Callback
							callback(new AppLinkResult(result));
						}, errorCallback);
				});
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Cancelled is checked first, so a cancelled result reports "Cancelled" even if Error is
		/// also set; an empty Error then means success. errorCallback may be null here, but
		/// callback must not be.
		/// </summary>
		private void ProcessResult(IResult result, Action callback, ErrorHandler errorCallback)
		{
			// Check
			if (result.Cancelled)
			{
				// Callback
				if (errorCallback != null) errorCallback(this, "Cancelled", result.RawResult);
			}
			else if (string.IsNullOrEmpty(result.Error))
			{
				// Callback
				callback();
			}
			else
			{
				// Callback
				if (errorCallback != null) errorCallback(this, result.Error, result.RawResult);
			}
		}

		#endregion

		#region Result Classes

		/// <summary>
		/// Read-only view over an SDK result; each subclass also keeps its typed interface for the
		/// extra fields.
		/// </summary>
		public class Result 
		{
			private readonly IResult resultData;

			public Result(IResult result)
			{
				// Store
				resultData = result;
			}

			public IResult ResultData
			{
				get { return resultData; }
			}

			public string Error
			{
				get { return resultData.Error; }
			}

			public IDictionary<string, object> ResultDictionary
			{
				get { return resultData.ResultDictionary; }
			}

			public string RawResult
			{
				get { return resultData.RawResult; }
			}

			public bool Cancelled
			{
				get { return resultData.Cancelled; }
			}
		}

		/// <summary>
		/// Adds the app link fields to the base result.
		/// </summary>
		public class AppLinkResult : Result
		{
			private readonly IAppLinkResult appLinkResultData;

			public AppLinkResult(IAppLinkResult result) : base (result)
			{
				// Store
				appLinkResultData = result;
			}

			public IAppLinkResult AppLinkResultData
			{
				get { return appLinkResultData; }
			}

			public string Url 
			{
				get { return appLinkResultData.Url; } 
			}

			public string TargetUrl 
			{
				get { return appLinkResultData.TargetUrl; } 
			}

			public string Ref
			{
				get { return appLinkResultData.Ref; }
			}

			public IDictionary<string, object> Extras
			{
				get { return appLinkResultData.Extras; }
			}
		}

		/// <summary>
		/// Adds the list and texture fields of a Graph response.
		/// </summary>
		public class GraphResult : Result
		{
			private readonly IGraphResult graphResultData;

			public GraphResult(IGraphResult result) : base (result)
			{
				// Store
				graphResultData = result;
			}

			public IGraphResult GraphResultData
			{
				get { return graphResultData; }
			}

			public IList<object> ResultList
			{ 
				get { return graphResultData.ResultList; } 
			}

			public Texture2D Texture
			{ 
				get { return graphResultData.Texture; } 
			}
		}

		/// <summary>
		/// Adds the post id returned by a share dialog.
		/// </summary>
		public class ShareResult : Result
		{
			private readonly IShareResult shareResultData;

			public ShareResult(IShareResult result) : base (result)
			{
				// Store
				shareResultData = result;
			}

			public IShareResult ShareResultData
			{
				get { return shareResultData; }
			}

			public string PostId
			{
				get { return shareResultData.PostId; } 
			}
		}

		#endregion

		#region Delegates

		/// <summary>
		/// message is "Cancelled", the SDK error text or the missing-secret notice; data is the raw
		/// result, or that notice again.
		/// </summary>
		public delegate void ErrorHandler(FacebookController sender, string message, string data);

		#endregion
	}
}
