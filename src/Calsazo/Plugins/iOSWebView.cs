/*
 * Wraps a native iOS web view behind IWebViewImpl. Each property and method passes the Instance
 * handle to a matching C function linked into the app and returns its result unchanged. Init calls
 * base initialization, sets up the native view and registers the JavaScript scheme, in that order.
 * Events are wired by handing callback names, not C# delegates, to native code. Only IsCancelable
 * is held in C#; every other state is read from the native side on each access.
 */
namespace Calsazo.Plugins
{
	using System;
	using System.Runtime.InteropServices;
	using Utils;
	using UnityEngine;

	public class iOSWebView : iOSPlugin, IWebViewImpl
	{
		#region DLLImports

		/// <summary>
		/// The "__Internal" library name binds these entry points to code statically linked into
		/// the iOS player, so they resolve only in an iOS build.
		/// </summary>
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_Instantiate")]
		static extern IntPtr Calsazo_WebView_Instantiate();
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_Setup")]
		static extern void Calsazo_WebView_Setup(IntPtr instance);

		/// <summary>
		/// Each callback setter takes a name string rather than a delegate, and the string is
		/// marshalled to a native C string for the duration of the call.
		/// </summary>
		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetInitCallback")]
		static extern void Calsazo_WebView_SetInitCallback(IntPtr instance, string callback);
		
		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetPageStartedCallback")]
		static extern void Calsazo_WebView_SetPageStartedCallback(IntPtr instance, string callback);
		
		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetPageErrorCallback")]
		static extern void Calsazo_WebView_SetPageErrorCallback(IntPtr instance, string callback);
		
		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetPageProgressChangedCallback")]
		static extern void Calsazo_WebView_SetPageProgressChangedCallback(IntPtr instance, string callback);
		
		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetPageFinishedCallback")]
		static extern void Calsazo_WebView_SetPageFinishedCallback(IntPtr instance, string callback);
		
		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetBackChangedCallback")]
		static extern void Calsazo_WebView_SetBackChangedCallback(IntPtr instance, string callback);
		
		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetForwardChangedCallback")]
		static extern void Calsazo_WebView_SetForwardChangedCallback(IntPtr instance, string callback);

		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetJavaScriptCallback")]
		static extern void Calsazo_WebView_SetJavaScriptCallback(IntPtr instance, string callback);

		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetJavaScriptEvaluatedCallback")]
		static extern void Calsazo_WebView_SetJavaScriptEvaluatedCallback(IntPtr instance, string callback);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_SetInsetsChangedCallback")]
		static extern void Calsazo_WebView_SetInsetsChangedCallback(IntPtr instance, string callback);

		[DllImport ("__Internal", EntryPoint = "Calsazo_WebView_SetCancelCallback")]
		static extern void Calsazo_WebView_SetCancelCallback(IntPtr instance, string callback);

		
		/// <summary>
		/// Bool returns use default P/Invoke marshalling, which reads a 4-byte BOOL, so the native
		/// return type must be that size.
		/// </summary>
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_CanGoBack")]
		static extern bool Calsazo_WebView_CanGoBack(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_CanGoForward")]
		static extern bool Calsazo_WebView_CanGoForward(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_IsLoading")]
		static extern bool Calsazo_WebView_IsLoading(IntPtr instance);

		
		
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_SetBackgroundColor")]
		static extern void Calsazo_WebView_SetBackgroundColor(IntPtr instance, float r, float g, float b, float a);
		
		/// <summary>
		/// The runtime copies the returned native string into a managed one and then frees the
		/// native buffer, so native code must return memory that can be released that way.
		/// </summary>
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_GetUserAgent")]
		static extern string Calsazo_WebView_GetUserAgent(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_SetUserAgent")]
		static extern void Calsazo_WebView_SetUserAgent(IntPtr instance, string agent);

		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_GetContentWidth")]
		static extern int Calsazo_WebView_GetContentWidth(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_GetContentHeight")]
		static extern int Calsazo_WebView_GetContentHeight(IntPtr instance);


		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_GetVisibility")]
		static extern bool Calsazo_WebView_GetVisibility(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_SetVisibility")]
		static extern void Calsazo_WebView_SetVisibility(IntPtr instance, bool value);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_GetCancelable")]
		static extern bool Calsazo_WebView_GetCancelable(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_SetCancelable")]
		static extern void Calsazo_WebView_SetCancelable(IntPtr instance, bool value);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_GetInteractable")]
		static extern bool Calsazo_WebView_GetInteractable(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_SetInteractable")]
		static extern void Calsazo_WebView_SetInteractable(IntPtr instance, bool value);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_GetLogConsoleMessages")]
		static extern bool Calsazo_WebView_GetLogConsoleMessages(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_SetLogConsoleMessages")]
		static extern void Calsazo_WebView_SetLogConsoleMessages(IntPtr instance, bool value);

		
		/// <summary>
		/// Navigation calls return no status; CanGoBack, CanGoForward and the back or forward
		/// changed callbacks report the resulting state.
		/// </summary>
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_Forward")]
		static extern void Calsazo_WebView_Forward(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_Back")]
		static extern void Calsazo_WebView_Back(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_Reload")]
		static extern void Calsazo_WebView_Reload(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_Stop")]
		static extern void Calsazo_WebView_Stop(IntPtr instance);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_ChangeInsets")]
		static extern void Calsazo_WebView_ChangeInsets(IntPtr instance, int top, int left, int width, int height);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_SetScrollPosition")]
		static extern void Calsazo_WebView_SetScrollPosition(IntPtr instance, int x, int y);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_EvaluateJavascript")]
		static extern void Calsazo_WebView_EvaluateJavascript(IntPtr instance, string script);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_ExecuteJavascript")]
		static extern void Calsazo_WebView_ExecuteJavascript(IntPtr instance, string script);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_LoadUrl")]
		static extern void Calsazo_WebView_LoadUrl(IntPtr instance, string url);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_LoadHtml")]
		static extern void Calsazo_WebView_LoadHtml(IntPtr instance, string baseUrl, string html);

		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_Show")]
		static extern void Calsazo_WebView_Show(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_Hide")]
		static extern void Calsazo_WebView_Hide(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_ClearHistory")]
		static extern void Calsazo_WebView_ClearHistory(IntPtr instance);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_AddUrlScheme")]
		static extern void Calsazo_WebView_AddUrlScheme(IntPtr instance, string name);
		
		[DllImport ("__Internal", EntryPoint="Calsazo_WebView_RemoveUrlScheme")]
		static extern void Calsazo_WebView_RemoveUrlScheme(IntPtr instance, string name);

		#endregion
		
		/// <summary>
		/// The listener name is handed unchanged to the iOSPlugin base.
		/// </summary>
		public iOSWebView(string listenerName) : base(listenerName) {}
		
		/// <summary>
		/// Constant scheme name that Init registers with AddUrlScheme right after native setup.
		/// </summary>
		public string DefaultJavaScriptScheme { get { return "iOSWebView"; } }

		/// <summary>
		/// Queried from the native view on every read with no caching, so it always reflects the
		/// current history.
		/// </summary>
		public bool CanGoBack
		{
			get
			{
				return Calsazo_WebView_CanGoBack(Instance);
			}
		}
		
		public bool CanGoForward
		{
			get
			{
				return Calsazo_WebView_CanGoForward(Instance);
			}
		}
		
		public bool IsLoading
		{
			get
			{
				return Calsazo_WebView_IsLoading(Instance);
			}
		}

		/// <summary>
		/// Write-only. Color32 channels (0–255) are scaled to 0–1 floats: r = 128 becomes 128/255 ≈
		/// 0.502, and a = 255 becomes 1.0.
		/// </summary>
		public Color32 BackgroundColor
		{
			set {
				Calsazo_WebView_SetBackgroundColor(Instance, value.r/255.0f, value.g/255.0f, value.b/255.0f, value.a/255.0f);
			}
		}
		
		public string UserAgent
		{
			get {
				return Calsazo_WebView_GetUserAgent(Instance);
			}
			set {
				Calsazo_WebView_SetUserAgent(Instance, value);
			}
		}
		
		public int ContentWidth
		{
			get {
				return Calsazo_WebView_GetContentWidth(Instance);
			}
		}
		
		public int ContentHeight
		{
			get {
				return Calsazo_WebView_GetContentHeight(Instance);
			}
		}

		/// <summary>
		/// Same value as ContentWidth; each read makes a fresh native call, so reading both costs
		/// two calls.
		/// </summary>
		public int MaxWidth
		{
			get
			{
				return ContentWidth;
			}
		}
		
		public int MaxHeight
		{
			get
			{
				return ContentHeight;
			}
		}

		/// <summary>
		/// Reads and writes the native visibility flag directly; Show and Hide reach the view
		/// through separate native entry points.
		/// </summary>
		public bool IsVisible
		{
			get {
				return Calsazo_WebView_GetVisibility(Instance);
			}
			set {
				Calsazo_WebView_SetVisibility(Instance, value);
			}
		}
		
		/// <summary>
		/// Stored only in this managed object. Reading or setting it makes no native call, so
		/// setting it alone sends nothing to the native view.
		/// </summary>
		public bool IsCancelable { get; set; }

		public bool IsInteractable
		{
			get {
				return Calsazo_WebView_GetInteractable(Instance);
			}
			set {
				Calsazo_WebView_SetInteractable(Instance, value);
			}
		}
		
		public bool LogConsoleMessages
		{
			get {
				return Calsazo_WebView_GetLogConsoleMessages(Instance);
			}
			set {
				Calsazo_WebView_SetLogConsoleMessages(Instance, value);
			}
		}
		
		/// <summary>
		/// Creates the native web view and returns its handle. As a protected override, it runs
		/// whenever the iOSPlugin base calls it.
		/// </summary>
		protected override IntPtr Instantiate()
		{
			return Calsazo_WebView_Instantiate();
		}
		
		/// <summary>
		/// base.Init runs first, then native setup, then the default scheme is added, so the scheme
		/// is registered on a view that has already been set up.
		/// </summary>
		public override void Init ()
		{
			base.Init ();
			Calsazo_WebView_Setup(Instance);
			Calsazo_WebView_AddUrlScheme(Instance, DefaultJavaScriptScheme);
		}


		/// <summary>
		/// The name is forwarded as given. This class does not check for null or empty names and
		/// keeps no record of which callbacks were set.
		/// </summary>
		public void SetInitCallback(string callbackName)
		{
			Calsazo_WebView_SetInitCallback(Instance, callbackName);
		}

		public void SetPageStartedCallback(string callbackName)
		{
			Calsazo_WebView_SetPageStartedCallback(Instance, callbackName);
		}

		public void SetPageErrorCallback(string callbackName)
		{
			Calsazo_WebView_SetPageErrorCallback(Instance, callbackName);
		}
		
		public void SetPageProgressChangedCallback(string callbackName)
		{
			Calsazo_WebView_SetPageProgressChangedCallback(Instance, callbackName);
		}

		public void SetPageFinishedCallback(string callbackName)
		{
			Calsazo_WebView_SetPageFinishedCallback(Instance, callbackName);
		}
		
		public void SetBackChangedCallback(string callbackName)
		{
			Calsazo_WebView_SetBackChangedCallback(Instance, callbackName);
		}

		public void SetForwardChangedCallback(string callbackName)
		{
			Calsazo_WebView_SetForwardChangedCallback(Instance, callbackName);
		}

		public void SetJavaScriptCallback(string callbackName)
		{
			Calsazo_WebView_SetJavaScriptCallback(Instance, callbackName);
		}

		public void SetJavaScriptEvaluatedCallback(string callbackName)
		{
			Calsazo_WebView_SetJavaScriptEvaluatedCallback(Instance, callbackName);
		}

		public void SetInsetsChangedCallback(string callbackName)
		{
			Calsazo_WebView_SetInsetsChangedCallback(Instance, callbackName);
		}

		public void SetCancelCallback(string callbackName)
		{
			Calsazo_WebView_SetCancelCallback(Instance, callbackName);
		}
		
		public void Forward()
		{
			Calsazo_WebView_Forward(Instance);
		}
		
		public void Back()
		{
			Calsazo_WebView_Back(Instance);
		}
		
		public void Reload()
		{
			Calsazo_WebView_Reload(Instance);
		}
		
		public void Stop()
		{
			Calsazo_WebView_Stop(Instance);
		}

		/// <summary>
		/// Values pass straight through as ints in top, left, width, height order; no clamping or
		/// scaling happens here.
		/// </summary>
		public void ChangeInsets(int top, int left, int width, int height)
		{
			Calsazo_WebView_ChangeInsets(Instance, top, left, width, height);
		}
		
		public void SetScrollPosition(int x, int y)
		{
			Calsazo_WebView_SetScrollPosition(Instance, x, y);
		}

		/// <summary>
		/// EvaluateJavascript and ExecuteJavascript differ only in the native entry point they
		/// call; neither returns a value to C#.
		/// </summary>
		public void EvaluateJavascript(string script)
		{
			Calsazo_WebView_EvaluateJavascript(Instance, script);
		}

		public void ExecuteJavascript(string script)
		{
			Calsazo_WebView_ExecuteJavascript(Instance, script);
		}
		
		/// <summary>
		/// Builds the script with WebView.GenerateScript and runs it through ExecuteJavascript, so
		/// it returns nothing, like any other executed script.
		/// </summary>
		public void SetJavascriptGlobalProperty(string globalVarName, string propertyName, string value)
		{
			string script = WebView.GenerateScript(globalVarName, propertyName, value);
			ExecuteJavascript(script);
		}

		public void LoadUrl(string url)
		{
			Calsazo_WebView_LoadUrl(Instance, url);
		}

		/// <summary>
		/// baseUrl comes before html, matching the native argument order.
		/// </summary>
		public void LoadHtml(string baseUrl, string html)
		{
			Calsazo_WebView_LoadHtml(Instance, baseUrl, html);
		}
		
		public void ClearHistory()
		{
			Calsazo_WebView_ClearHistory(Instance);
		}

		public void Show()
		{
			Calsazo_WebView_Show(Instance);
		}
		
		public void Hide()
		{
			Calsazo_WebView_Hide(Instance);
		}
	}
}
