// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and for the ad SDK's activity
// class com.qk.game.MainActivity on the Android side. The activity logs each call, keeps what it was
// asked to show, answers isRewardVideoReady, calls the game back after a reward video the way the
// Android side does (a message to the object holding AdvertismentManager), and quits on exitGame.
// It sells nothing and grants no purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object target;
        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);
        object Invoke(string methodName, object[] args)
        {
            var m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public)
                ?? throw new MissingMethodException(target.GetType().Name, methodName);
            return m.Invoke(target, args);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.qk.game.MainActivity" && fieldName == "activity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject { target = MainActivity.Current };
            throw new InvalidOperationException($"No static field {fieldName} in {className}");
        }
    }

    /// <summary>The stand-in activity; the host or a test reads what it was asked to do.</summary>
    public sealed class MainActivity
    {
        public static MainActivity Current { get; set; } = new MainActivity();
        public List<string> Calls { get; } = new List<string>();
        public bool RewardVideoReady { get; set; } = true;
        public bool NativeAdShown { get; private set; }

        void Log(string call) { Calls.Add(call); Debug.Log("[MainActivity] " + call); }
        public void showInterAD() => Log("showInterAD");
        public void showFullScreenVedioAd() => Log("showFullScreenVedioAd");
        public void showNativeAd() { Log("showNativeAd"); NativeAdShown = true; }
        public bool hiddenNativeAd() { Log("hiddenNativeAd"); var was = NativeAdShown; NativeAdShown = false; return was; }
        public void showBanner(string ratio) => Log("showBanner " + ratio);
        public void hideBanner() => Log("hideBanner");
        public bool isRewardVideoReady() { Log("isRewardVideoReady"); return RewardVideoReady; }
        public void exitGame() { Log("exitGame"); Application.Quit(); }

        public void showRewardVideo()
        {
            Log("showRewardVideo");
            if (!RewardVideoReady) return;
            // The video was watched: the Android side sends its message to the game on the main thread.
            EngineHost.Context.Post(_ =>
            {
                var holder = EngineHost.AllObjects().FirstOrDefault(g => g.components.Any(c => c.GetType().Name == "AdvertismentManager"));
                holder?.SendMessage("callOnRewardAction", null);
            }, null);
        }
    }
}
