// Stand-in for the engine: the Java bridge of an Android device. Records the calls made through it and
// prints the activity that startActivity would open.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		// Every call made through the bridge, e.g. "android.net.Uri.parse(file:///x.png)".
		public static readonly List<string> Calls = new List<string>();
		readonly string description;
		readonly List<string> calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args) : this(className) { Calls.Add("new " + className + Args(args)); }
		// A class, or an object a call returned, named by its description.
		internal AndroidJavaObject(string description) { this.description = description; }

		static string Args(object[] args) { return "(" + string.Join(", ", args.Select(a => Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture))) + ")"; }
		string Record(string method, object[] args)
		{
			string call = method + Args(args);
			calls.Add(call);
			Calls.Add(description + "." + call);
			return description + "." + call;
		}
		static T Result<T>(string value)
		{
			if (typeof(T) == typeof(string)) return (T)(object)value;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
			var intent = methodName == "startActivity" ? (AndroidJavaObject)args[0] : null;
			if (intent != null) Console.WriteLine("startActivity " + intent + ": " + string.Join(", ", intent.calls));
		}
		public T Call<T>(string methodName, params object[] args) { return Result<T>(Record(methodName, args)); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Record(methodName, args)); }
		// A static field reads as its qualified name, e.g. android.content.Intent.ACTION_SEND.
		public T GetStatic<T>(string fieldName)
		{
			Calls.Add(description + "." + fieldName);
			return Result<T>(description + "." + fieldName);
		}
		public override string ToString() { return description; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
