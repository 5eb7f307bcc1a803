// Stand-in for the Unity engine (UnityEngine.dll): plain C#, no rendering or physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using static UnityEngine.SystemLanguage;

namespace UnityEngine
{
	// Writes to Console.Out as it is at each call (tests redirect it).
	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	// Player settings: the host sets them.
	public static class Application
	{
		public static string identifier { get; set; } = "com.example.game";
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only the fifteen two-letter codes listed map to a language here, and every Chinese
		/// culture gives ChineseSimplified; any other culture gives Unknown, where Unity would
		/// report the device language, such as Swedish.
		/// </summary>
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
		{
			"en" => English, "ru" => Russian, "de" => German, "fr" => French, "es" => Spanish, "it" => Italian,
			"pt" => Portuguese, "ja" => Japanese, "ko" => Korean, "zh" => ChineseSimplified, "uk" => Ukrainian,
			"pl" => Polish, "tr" => Turkish, "nl" => Dutch, "be" => Belarusian, _ => Unknown
		};
	}

	// Held in memory, loaded lazily from EngineHost.PrefsPath (a JSON dictionary), written on Save.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static Dictionary<string, object> D
		{
			get
			{
				if (data != null) return data;
				string p = EngineHost.PrefsPath;
				try
				{
					if (p != null && File.Exists(p))
						data = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(p),
							new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
				}
				catch (Exception e) { Debug.LogWarning($"PlayerPrefs: cannot read {p}: {e.Message}"); }
				return data ??= new Dictionary<string, object>();
			}
		}
		internal static void Drop() => data = null;

		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => D[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
		public static void SetInt(string key, int value) => D[key] = value;
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteAll() => D.Clear();
		public static void Save()
		{
			string p = EngineHost.PrefsPath;
			if (data == null || p == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(p)));
			File.WriteAllText(p, JsonConvert.SerializeObject(data, Formatting.Indented));
		}
	}

	// Newtonsoft.Json reading and writing fields only (public, or [SerializeField]), as Unity's does.
	public static class JsonUtility
	{
		/// <summary>
		/// Here any field type is written and read, including dictionaries and classes without
		/// [Serializable], whereas Unity's JsonUtility leaves those fields out.
		/// </summary>
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
		};
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) =>
			obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default;
			T result;
			try { result = JsonConvert.DeserializeObject<T>(json, settings); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
			// As Unity's serializer does, no [Serializable] class field is left null.
			if (result != null && !result.GetType().IsValueType) Ser.Fill(result, 0);
			return result;
		}
		class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type t) => Ser.Fields(t).Cast<MemberInfo>().ToList();
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				var p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
	public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) => this.header = header; }
	public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) => this.tooltip = tooltip; }
	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute() : this(8f) { }
		public SpaceAttribute(float height) => this.height = height;
	}
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t0) => m_Type0 = t0;
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
		public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
	}
}
