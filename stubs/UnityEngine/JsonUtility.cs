// Stand-in for the engine's JsonUtility, with its rules: public fields of [Serializable] types,
// arrays and List<T>, enums as numbers; no properties or dictionaries; engine objects are left out.
// Text that is not JSON throws ArgumentException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
				{
					WriteObject(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			// This stub builds an instance of any type, engine objects included, and reads the
			// JSON into it. The engine's FromJson throws for types derived from
			// UnityEngine.Object, such as MonoBehaviour or ScriptableObject, and only
			// FromJsonOverwrite accepts those.
			object obj = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrWhiteSpace(json)) return;
			JsonDocument doc;
			try
			{
				doc = JsonDocument.Parse(json);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("This text is not JSON: " + e.Message);
			}
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("This JSON is not an object, so it has no fields to read.");
				ReadObject(doc.RootElement, objectToOverwrite);
			}
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Engine.IsSerialized(f) && Supported(f.FieldType)) yield return f;
				}
			}
		}

		static bool Supported(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) return false;
			if (type.IsArray) return type.GetArrayRank() == 1 && Supported(type.GetElementType()) && !type.GetElementType().IsArray;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Supported(type.GetGenericArguments()[0]);
			if (type.IsGenericType) return false;
			return type.GetCustomAttribute<SerializableAttribute>() != null;
		}

		static void WriteObject(Utf8JsonWriter writer, object obj)
		{
			writer.WriteStartObject();
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				writer.WritePropertyName(f.Name);
				WriteValue(writer, f.GetValue(obj), f.FieldType);
			}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, object value, Type type)
		{
			if (type == typeof(string)) { writer.WriteStringValue((string)value ?? ""); return; }
			if (type == typeof(bool)) { writer.WriteBooleanValue((bool)value); return; }
			if (type.IsEnum) { writer.WriteNumberValue(Convert.ToInt64(value)); return; }
			if (type == typeof(float)) { writer.WriteNumberValue((float)value); return; }
			if (type == typeof(double)) { writer.WriteNumberValue((double)value); return; }
			if (type.IsPrimitive) { writer.WriteNumberValue(Convert.ToInt64(value)); return; }
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (object item in (IEnumerable)value) WriteValue(writer, item ?? Activator.CreateInstance(element, true), element);
				}
				writer.WriteEndArray();
				return;
			}
			WriteObject(writer, value ?? Activator.CreateInstance(type, true));
		}

		static void ReadObject(JsonElement element, object obj)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (element.TryGetProperty(f.Name, out JsonElement value))
				{
					f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
				}
			}
		}

		static object ReadValue(JsonElement value, Type type, object current)
		{
			try
			{
				if (type == typeof(string)) return value.ValueKind == JsonValueKind.String ? value.GetString() : current;
				if (type == typeof(bool)) return value.ValueKind == JsonValueKind.True || (value.ValueKind == JsonValueKind.Number && value.GetDouble() != 0);
				if (type.IsEnum) return Enum.ToObject(type, value.GetInt64());
				if (type.IsPrimitive) return Convert.ChangeType(value.GetDouble(), type);
				if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
				{
					Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					List<object> items = new List<object>();
					if (value.ValueKind == JsonValueKind.Array)
					{
						foreach (JsonElement item in value.EnumerateArray()) items.Add(ReadValue(item, elementType, null));
					}
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(elementType, items.Count);
						for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
						return array;
					}
					IList list = (IList)Activator.CreateInstance(type);
					foreach (object item in items) list.Add(item);
					return list;
				}
				object target = current ?? Activator.CreateInstance(type, true);
				if (value.ValueKind == JsonValueKind.Object) ReadObject(value, target);
				return target;
			}
			catch (FormatException)
			{
				return current;
			}
			catch (InvalidOperationException)
			{
				return current;
			}
		}
	}
}
