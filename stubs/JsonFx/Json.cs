// Stands in for JsonFx.Json (JsonReader, JsonWriter, JsonIgnore), handing the work to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonIgnoreAttribute : Attribute
	{
	}

	/// <summary>
	/// Only the static Deserialize&lt;T&gt;(string) entry point is imitated here; JsonFx's
	/// JsonReader is also an instance class built over a string or TextReader, which this static
	/// class cannot be.
	/// </summary>
	public static class JsonReader
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new JsonFxContractResolver(),
			Converters = { new UntypedConverter() },
			MissingMemberHandling = MissingMemberHandling.Ignore,
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrEmpty(value))
				return default(T);
			object o = JsonConvert.DeserializeObject(value, typeof(T), settings);
			return o == null ? default(T) : (T)o;
		}
	}

	/// <summary>
	/// As with the reader, only the static Serialize(object) is offered; JsonFx's JsonWriter can
	/// also be created over a TextWriter, which this static class cannot.
	/// </summary>
	public static class JsonWriter
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new JsonFxContractResolver(),
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, settings);
		}
	}

	// JsonFx wrote public fields and read/write properties, skipping [JsonIgnore] members
	class JsonFxContractResolver : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty p = base.CreateProperty(member, memberSerialization);
			PropertyInfo pi = member as PropertyInfo;
			if (member.IsDefined(typeof(JsonIgnoreAttribute), true) || (pi != null && !pi.CanWrite && !member.DeclaringType.Name.Contains("AnonymousType")))
				p.Ignored = true;
			return p;
		}
	}

	// untyped JSON reads as JsonFx gave it: Dictionary<string, object>, object[], int (or long), double, string, bool
	class UntypedConverter : JsonConverter
	{
		public override bool CanWrite { get { return false; } }

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(object);
		}

		public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return Convert(JToken.Load(reader));
		}

		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		static object Convert(JToken t)
		{
			switch (t.Type) {
			case JTokenType.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)t).Properties())
					d[p.Name] = Convert(p.Value);
				return d;
			case JTokenType.Array:
				JArray a = (JArray)t;
				object[] arr = new object[a.Count];
				for (int i = 0; i < arr.Length; i++)
					arr[i] = Convert(a[i]);
				return arr;
			case JTokenType.Integer:
				object v = ((JValue)t).Value;
				if (v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue)
					return (int)(long)v;
				return v;
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return ((JValue)t).Value;
			}
		}
	}
}
