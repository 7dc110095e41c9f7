// Stand-in for Unity's Android Java bridge (AndroidJavaClass/AndroidJavaObject) and for the Java side of the app
// (the activity: SMS billing, ads, banners, sign-in, toasts, network check, channel name).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args) { JavaSide.Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(JavaSide.Invoke(methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			Engine.Note("java: " + className + "." + fieldName);
			return default(T);
		}

		static T Result<T>(object r) { return r == null ? default(T) : (T)r; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	// The activity's methods, by name, as AndroidManager calls them.
	static class JavaSide
	{
		public static object Invoke(string method, object[] args)
		{
			switch (method)
			{
				case "MyGetJavaFunc": // SMS purchase request: never paid here
					string result = "STATE_COMPLETE_FAIL|" + args[0];
					Engine.Later(() =>
					{
						IEnumerable<GameObject> holders = Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
							.Where(c => c.GetType().Name == "InAppPayments").Select(c => c.gameObject).Distinct();
						foreach (GameObject go in holders.ToList()) go.SendMessage("GetPayResult", result);
					});
					return null;
				case "ExitGame": Application.Quit(); return null;
				case "showToast":
				case "ShowToast": Engine.Note("toast: " + args[0]); return null;
				case "JudgIsNetWork": return true;
				case "GetCurrentSMSCP": return 1;
				case "getGameConfigChannel": return "default";
				default: Engine.Note("java: " + method + "(" + string.Join(", ", args) + ")"); return null;
			}
		}
	}
}
