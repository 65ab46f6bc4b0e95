// Stands in for UnityEngine.JsonUtility: Unity's serializer rules over reflection (public and [SerializeField] fields
// of the object and its [Serializable] members; primitives, strings, enums as numbers, arrays and List<T>), written
// and read with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private const int MaxDepth = 10;

		public static string ToJson(object obj)
		{
			if (obj == null)
				return "";
			CheckObjectType(obj.GetType());
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(writer, obj, obj.GetType(), 0);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			CheckObjectType(typeof(T));
			using (var doc = JsonDocument.Parse(json))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
					throw new ArgumentException("JSON must represent an object type.");
				// Any T is built here through Activator, while Unity's FromJson throws for a
				// MonoBehaviour or ScriptableObject type, which can only be filled with
				// FromJsonOverwrite.
				return (T)ReadObject(doc.RootElement, typeof(T), null, 0);
			}
		}

		private static void CheckObjectType(Type type)
		{
			if (type.IsPrimitive || type == typeof(string) || type.IsEnum || IsList(type))
				throw new ArgumentException("JsonUtility only handles objects, not " + type.Name + ".");
		}

		private static bool IsList(Type t)
		{
			return t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		private static Type ElementType(Type t)
		{
			return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
		}

		private static bool IsValue(Type t)
		{
			return t.IsPrimitive && t != typeof(char) || t.IsEnum || t == typeof(string);
		}

		// A field type Unity serializes: values, one-level lists of them or of objects, and [Serializable] user types.
		private static bool Serializable(Type t)
		{
			if (IsValue(t))
				return true;
			if (IsList(t))
				return (!t.IsArray || t.GetArrayRank() == 1) && !IsList(ElementType(t)) && Serializable(ElementType(t));
			// Fields holding a UnityEngine.Object are left out here, whereas Unity's ToJson writes
			// such a reference as its instance ID.
			return !t.IsGenericType && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Namespace == "UnityEngine");
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				chain.Insert(0, t);
			return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
					&& !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType));
		}

		private static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
		{
			writer.WriteStartObject();
			if (obj == null)
				obj = Activator.CreateInstance(type, true);
			foreach (var field in Fields(type))
			{
				if (depth >= MaxDepth && !IsValue(field.FieldType))
					continue;
				writer.WritePropertyName(field.Name);
				WriteValue(writer, field.GetValue(obj), field.FieldType, depth + 1);
			}
			writer.WriteEndObject();
		}

		private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
		{
			if (type == typeof(string))
				writer.WriteStringValue((string)value ?? "");
			else if (type == typeof(bool))
				writer.WriteBooleanValue((bool)value);
			else if (type == typeof(float))
				writer.WriteNumberValue((float)value);
			else if (type == typeof(double))
				writer.WriteNumberValue((double)value);
			else if (type.IsEnum || type.IsPrimitive)
				writer.WriteNumberValue(Convert.ToDecimal(value));
			else if (IsList(type))
			{
				writer.WriteStartArray();
				if (value != null)
					foreach (var item in (IEnumerable)value)
						WriteValue(writer, item, ElementType(type), depth);
				writer.WriteEndArray();
			}
			else
				WriteObject(writer, value, type, depth);
		}

		private static object ReadObject(JsonElement json, Type type, object target, int depth)
		{
			if (target == null)
				target = Activator.CreateInstance(type, true);
			foreach (var field in Fields(type))
			{
				JsonElement value;
				if (depth < MaxDepth && json.TryGetProperty(field.Name, out value))
					field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target), depth + 1));
			}
			return target;
		}

		// A value of the wrong JSON kind leaves the field as it was, as Unity does.
		private static object ReadValue(JsonElement json, Type type, object current, int depth)
		{
			switch (json.ValueKind)
			{
				case JsonValueKind.String:
					return type == typeof(string) ? json.GetString() : current;
				case JsonValueKind.True:
				case JsonValueKind.False:
					return type == typeof(bool) ? json.GetBoolean() : current;
				case JsonValueKind.Number:
					if (type.IsEnum)
						return Enum.ToObject(type, json.GetInt64());
					long whole;
					if (!IsValue(type) || type == typeof(string) || type == typeof(bool))
						return current;
					return Convert.ChangeType(json.TryGetInt64(out whole) ? (object)whole : json.GetDouble(), type, CultureInfo.InvariantCulture);
				case JsonValueKind.Array:
					if (!IsList(type))
						return current;
					var element = ElementType(type);
					var items = json.EnumerateArray().Select(e => ReadValue(e, element, IsValue(element) ? Default(element) : null, depth)).ToList();
					var list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
					for (int i = 0; i < items.Count; i++)
						if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
					return list;
				case JsonValueKind.Object:
					return IsValue(type) || IsList(type) ? current : ReadObject(json, type, current, depth);
				default:
					return current;
			}
		}

		private static object Default(Type type)
		{
			return type == typeof(string) ? "" : Activator.CreateInstance(type);
		}
	}
}
