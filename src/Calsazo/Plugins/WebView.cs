using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Calsazo.Utils;

namespace Calsazo.Plugins
{
	/// <summary>
	/// The app's one web view, over the platform's native view (IWebViewImpl). The native view reports
	/// back by message to the hidden listener object, and only pages of the allowed domains may load.
	/// </summary>
	public class WebView : Plugin<WebView>
	{
		public delegate void WebViewHandler(WebView sender);
		public delegate void PageHandler(WebView sender, string url);
		public delegate void DomainHandler(WebView sender, Uri url);

		public event WebViewHandler OnInitialized;
		public event DomainHandler OnForbiddenDomainDetected;
		public event PageHandler OnPageStarted;
		public event PageHandler OnPageFinished;
		public event WebViewHandler OnCancel;

		private IWebViewImpl impl;

		private List<Uri> allowedDomains = new List<Uri>();

		public WebView() : base(typeof(EventsListener))
		{
		}

		/// <summary>
		/// True once the native view has reported that it is ready.
		/// </summary>
		public bool IsInitialized { get; private set; }

		public bool IsVisible
		{
			set { this.Impl.IsVisible = value; }
		}

		public bool IsCancelable
		{
			set { this.Impl.IsCancelable = value; }
		}

		/// <summary>
		/// The native view is made on first use: iOSWebView on iPhone. Other platforms have none.
		/// </summary>
		private IWebViewImpl Impl
		{
			get
			{
				if (this.impl == null)
				{
					if (Application.platform != RuntimePlatform.IPhonePlayer)
					{
						throw new PluginException(this);
					}

					this.impl = new iOSWebView(this.ListenerName);

					// The names of the listener's methods below.
					this.impl.SetInitCallback("Initialized");
					this.impl.SetPageStartedCallback("PageStarted");
					this.impl.SetPageFinishedCallback("PageFinished");
					this.impl.SetCancelCallback("Cancel");

					this.impl.Init();
				}

				return this.impl;
			}
		}

		public void Back()
		{
			this.Impl.Back();
		}

		public void Forward()
		{
			this.Impl.Forward();
		}

		public void LoadUrl(string url)
		{
			this.Impl.LoadUrl(url);
		}

		public void Stop()
		{
			this.Impl.Stop();
		}

		public void ClearHistory()
		{
			this.Impl.ClearHistory();
		}

		public void Show()
		{
			this.Impl.Show();
		}

		public void Hide()
		{
			this.Impl.Hide();
		}

		public void AddAllowedDomain(Uri domain)
		{
			this.allowedDomains.Add(domain);
		}

		/// <summary>
		/// Removing a domain never added (or null) changes nothing.
		/// </summary>
		public void RemoveAllowedDomain(Uri domain)
		{
			this.allowedDomains.Remove(domain);
		}

		/// <summary>
		/// Fits the native view to the container's screen rectangle, given as insets from the top left
		/// of the screen.
		/// </summary>
		public void ChangeInsets(RectTransform container)
		{
			Vector3[] corners = new Vector3[4];
			container.GetWorldCorners(corners);

			this.Impl.ChangeInsets(Mathf.RoundToInt(Screen.height - corners[1].y), Mathf.RoundToInt(corners[0].x), Mathf.RoundToInt(corners[2].x - corners[0].x), Mathf.RoundToInt(corners[1].y - corners[0].y));
		}

		/// <summary>
		/// A script that sets a property of a page global, making the global if needed: ("app", "lang",
		/// "es") gives window.app = window.app || {}; window.app.lang = "es";
		/// </summary>
		public static string GenerateScript(string globalVar, string property, string value)
		{
			return String.Format("window.{0} = window.{0} || {{}}; window.{0}.{1} = {2};", globalVar, property, JsonConvert.ToString(value));
		}

		// Native events

		private void Initialized()
		{
			this.IsInitialized = true;

			if (this.OnInitialized != null)
			{
				this.OnInitialized(this);
			}
		}

		/// <summary>
		/// A page outside the allowed domains is reported instead of started.
		/// </summary>
		private void PageStarted(string url)
		{
			Uri uri = new Uri(url);

			if (!this.allowedDomains.Exists(d => UriUtils.IsInDomain(uri, d)))
			{
				if (this.OnForbiddenDomainDetected != null)
				{
					this.OnForbiddenDomainDetected(this, uri);
				}
			}
			else if (this.OnPageStarted != null)
			{
				this.OnPageStarted(this, url);
			}
		}

		private void PageFinished(string url)
		{
			if (this.OnPageFinished != null)
			{
				this.OnPageFinished(this, url);
			}
		}

		private void Cancel()
		{
			if (this.OnCancel != null)
			{
				this.OnCancel(this);
			}
		}

		/// <summary>
		/// Sits on the listener object and hands the native view's messages to the web view.
		/// </summary>
		private class EventsListener : MonoBehaviour
		{
			private void Initialized(string message)
			{
				Instance.Initialized();
			}

			private void PageStarted(string url)
			{
				Instance.PageStarted(url);
			}

			private void PageFinished(string url)
			{
				Instance.PageFinished(url);
			}

			private void Cancel(string message)
			{
				Instance.Cancel();
			}
		}
	}
}
