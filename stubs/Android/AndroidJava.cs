// Stand-in for Unity's Android Java bridge (AndroidJavaClass / AndroidJavaObject) and the device
// behind it. It answers only the Java calls the game makes (the battery broadcast, the UI mode
// service, the vibrator) from the host's device settings in Engine; any other call throws, as a
// missing Java method would. Not Unity's code: a plain stand-in.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        /// <summary>Nothing to release: no Java reference is held.</summary>
        public void Dispose() { }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (className + "." + methodName)
            {
                case "android.app.Activity.registerReceiver":
                    // The sticky BATTERY_CHANGED intent: the filter's action is its first argument.
                    var filter = (AndroidJavaObject)args[1];
                    if ((string)filter.args[0] == "android.intent.action.BATTERY_CHANGED") return (T)(object)new AndroidJavaObject("android.content.Intent");
                    break;
                case "android.content.Intent.getIntExtra":
                    if ((string)args[0] == "level") return (T)(object)Engine.Battery;
                    if ((string)args[0] == "scale") return (T)(object)100;
                    return (T)args[1];
                case "android.app.Activity.getSystemService":
                    var service = args[0] is AndroidJavaObject o ? (string)o.args[0] : (string)args[0];
                    if (service == "uimode") return (T)(object)new AndroidJavaObject("android.app.UiModeManager");
                    if (service == "vibrator") return (T)(object)new AndroidJavaObject("android.os.Vibrator");
                    break;
                case "android.app.UiModeManager.getCurrentModeType":
                    // Configuration.UI_MODE_TYPE_NORMAL is 1, UI_MODE_TYPE_TELEVISION is 4.
                    return (T)(object)(Engine.Tv ? 4 : 1);
            }
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            if (className == "android.os.Vibrator" && methodName == "vibrate" && Engine.Vibration)
            {
                Engine.Vibrations.Add((long[])args[0]);
                return;
            }
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            switch (className + "." + fieldName)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return (T)(object)new AndroidJavaObject("android.app.Activity");
                case "android.content.Context.UI_MODE_SERVICE": return (T)(object)new AndroidJavaObject("java.lang.String", "uimode");
                case "android.content.res.Configuration.UI_MODE_TYPE_TELEVISION": return (T)(object)4;
            }
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
