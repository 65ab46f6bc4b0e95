// Stands in for the iOS player's native linkage: DllImport("__Internal") resolves, as against an iOS build's app
// binary, to the device stand-in built from stubs/iOSWebView (libiOSWebView.so beside this assembly), and the
// player's UnitySendMessage, which that library calls, reaches GameObject.Find(object).SendMessage(method, message)
// one frame later, as on the device. The player ticks the library once a frame, after delivering. The host's `show`
// and `follow` reach the view on screen through it too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace UnityEngine
{
    static class iOSInternal
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SendMessageFn(IntPtr obj, IntPtr method, IntPtr message);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SetSendMessageFn(SendMessageFn fn);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void UpdateFn();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate IntPtr ShownFn(out int page, out int pages);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int FollowFn([MarshalAs(UnmanagedType.LPUTF8Str)] string url);

        static readonly SendMessageFn sendMessage = UnitySendMessage; // kept alive: native code holds its pointer
        static readonly List<(int frame, string obj, string method, string message)> queue = new List<(int, string, string, string)>();
        static IntPtr library;
        static UpdateFn update;
        static ShownFn shown;
        static FollowFn follow;

        [ModuleInitializer, System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA2255")]
        internal static void Register()
        {
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) => name == "__Internal" ? Load() : IntPtr.Zero;
        }

        static IntPtr Load()
        {
            if (library != IntPtr.Zero) return library;
            library = NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(typeof(iOSInternal).Assembly.Location), "libiOSWebView.so"));
            Marshal.GetDelegateForFunctionPointer<SetSendMessageFn>(NativeLibrary.GetExport(library, "UnityStandIn_SetSendMessage"))(sendMessage);
            update = Marshal.GetDelegateForFunctionPointer<UpdateFn>(NativeLibrary.GetExport(library, "UnityStandIn_Update"));
            shown = Marshal.GetDelegateForFunctionPointer<ShownFn>(NativeLibrary.GetExport(library, "UnityStandIn_Shown"));
            follow = Marshal.GetDelegateForFunctionPointer<FollowFn>(NativeLibrary.GetExport(library, "UnityStandIn_Follow"));
            Host.OnFrame += Deliver;
            Host.OnReset += queue.Clear;
            return library;
        }

        static void UnitySendMessage(IntPtr obj, IntPtr method, IntPtr message)
        {
            queue.Add((Time.frameCount, Marshal.PtrToStringUTF8(obj), Marshal.PtrToStringUTF8(method), Marshal.PtrToStringUTF8(message)));
        }

        static void Deliver()
        {
            var due = queue.FindAll(m => m.frame < Time.frameCount);
            queue.RemoveAll(m => m.frame < Time.frameCount);
            foreach (var m in due)
            {
                GameObject target = GameObject.Find(m.obj);
                if (target == null) Debug.LogWarning("SendMessage: object " + m.obj + " not found!");
                else target.SendMessage(m.method, m.message);
            }
            update();
        }

        // The page of the web view on screen and its place in the history, "URL page N/M"; null while none shows.
        internal static string Shown()
        {
            int page = 0, pages = 0;
            IntPtr url = shown == null ? IntPtr.Zero : shown(out page, out pages);
            return url == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(url) + " page " + page + "/" + pages;
        }

        // A link of the page on screen followed, as a tap on it; false while no web view shows.
        internal static bool Follow(string url) { return follow != null && follow(url) != 0; }
    }
}
