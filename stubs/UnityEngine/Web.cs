// Stand-in for the Unity engine (UnityEngine.dll): plain C#, no rendering or physics.
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	// A real HTTP GET; each request's HttpClient takes HttpClient.DefaultProxy as it stands then.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly Task<(string text, string error)> task;

		public WWW(string url)
		{
			this.url = url;
			task = Task.Run(() => Get(url));
		}
		static async Task<(string, string)> Get(string url)
		{
			try
			{
				using var client = new HttpClient();
				using var r = await client.GetAsync(url).ConfigureAwait(false);
				string body = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
				return r.IsSuccessStatusCode ? (body, null) : ("", $"{(int)r.StatusCode} {r.ReasonPhrase}");
			}
			catch (Exception e) { return ("", e.Message); }
		}
		public string url { get; }
		public bool isDone => task.IsCompleted;
		public override bool keepWaiting => !task.IsCompleted;
		public string text => isDone ? task.Result.text : "";
		public string error => isDone ? task.Result.error : null;
		// Each request's HttpClient is released when the request ends, so nothing is left to free.
		public void Dispose() { }
	}

	// Wraps a value. As AndroidJavaClass(name) it binds to the C# class whose full name is the Java name.
	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags Static = BindingFlags.Public | BindingFlags.Static;
		internal object value;
		internal Type type;
		public AndroidJavaObject(object value) { this.value = value; type = value?.GetType(); }
		internal AndroidJavaObject() { }
		public void Dispose() { }

		public T GetStatic<T>(string fieldName)
		{
			var f = type.GetField(fieldName, Static);
			var p = type.GetProperty(fieldName, Static);
			if (f == null && p == null) throw new MissingFieldException(type.FullName, fieldName);
			return Wrap<T>(f != null ? f.GetValue(null) : p.GetValue(null));
		}
		public void CallStatic(string methodName, params object[] args) => Call(methodName, args ?? new object[0]);
		public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Call(methodName, args ?? new object[0]));
		object Call(string name, object[] args)
		{
			var m = type.GetMethods(Static).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
				?? throw new MissingMethodException(type.FullName, name);
			return m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args.Select(x => x is AndroidJavaObject j ? j.value : x).ToArray(), null);
		}
		static T Wrap<T>(object v)
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
				return (T)(v == null || v is AndroidJavaObject ? v : new AndroidJavaObject(v));
			return v is T t ? t : (T)Convert.ChangeType(v, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) =>
			type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
				?? throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
	}
}
