// Stand-in for the JsonNode JSON reader that the game's scripts use.
// This is a stand-in, not the original library: it hands its work on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// One value of a parsed JSON text (object, array, string, number, true/false or null).
/// </summary>
public sealed class JsonNode : IEnumerable<JsonNode>
{
	private readonly JsonElement element;

	private JsonNode(JsonElement element)
	{
		this.element = element;
	}

	/// <summary>
	/// Parses a JSON text. A leading byte order mark is skipped.
	/// </summary>
	public static JsonNode Parse(string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json.TrimStart('\uFEFF')))
		{
			return new JsonNode(document.RootElement.Clone());
		}
	}

	/// <summary>
	/// The value of an object's property. A missing key throws KeyNotFoundException.
	/// </summary>
	public JsonNode this[string key]
	{
		get
		{
			if (element.ValueKind != JsonValueKind.Object)
			{
				throw new InvalidOperationException("JsonNode: [\"" + key + "\"] on a " + element.ValueKind + ", not an object");
			}
			JsonElement value;
			if (!element.TryGetProperty(key, out value))
			{
				throw new KeyNotFoundException("JsonNode: no key \"" + key + "\"");
			}
			return new JsonNode(value);
		}
	}

	/// <summary>
	/// The element of an array at the index.
	/// </summary>
	public JsonNode this[int index]
	{
		get
		{
			if (element.ValueKind != JsonValueKind.Array)
			{
				throw new InvalidOperationException("JsonNode: [" + index + "] on a " + element.ValueKind + ", not an array");
			}
			if (index < 0 || index >= element.GetArrayLength())
			{
				throw new ArgumentOutOfRangeException("index", index, "JsonNode: array of length " + element.GetArrayLength());
			}
			return new JsonNode(element[index]);
		}
	}

	/// <summary>
	/// The length of an array, or the number of properties of an object.
	/// </summary>
	public int Count
	{
		get
		{
			if (element.ValueKind == JsonValueKind.Array)
			{
				return element.GetArrayLength();
			}
			if (element.ValueKind == JsonValueKind.Object)
			{
				int count = 0;
				foreach (JsonProperty property in element.EnumerateObject())
				{
					count++;
				}
				return count;
			}
			throw new InvalidOperationException("JsonNode: Count of a " + element.ValueKind);
		}
	}

	/// <summary>
	/// The value as string (a JSON string, or null for JSON null), long or double (a JSON number)
	/// or bool (true/false).
	/// </summary>
	public T Get<T>()
	{
		Type type = typeof(T);
		if (type == typeof(string))
		{
			if (element.ValueKind == JsonValueKind.String)
			{
				return (T)(object)element.GetString();
			}
			if (element.ValueKind == JsonValueKind.Null)
			{
				return default(T);
			}
		}
		else if (type == typeof(long))
		{
			long value;
			if (element.ValueKind == JsonValueKind.Number && element.TryGetInt64(out value))
			{
				return (T)(object)value;
			}
		}
		else if (type == typeof(double))
		{
			if (element.ValueKind == JsonValueKind.Number)
			{
				return (T)(object)element.GetDouble();
			}
		}
		else if (type == typeof(bool))
		{
			if (element.ValueKind == JsonValueKind.True || element.ValueKind == JsonValueKind.False)
			{
				return (T)(object)element.GetBoolean();
			}
		}
		else
		{
			throw new NotSupportedException("JsonNode: Get<" + type.Name + "> is not supported");
		}
		throw new InvalidCastException("JsonNode: Get<" + type.Name + "> of " + element.GetRawText());
	}

	/// <summary>
	/// The elements of an array.
	/// </summary>
	public IEnumerator<JsonNode> GetEnumerator()
	{
		if (element.ValueKind != JsonValueKind.Array)
		{
			throw new InvalidOperationException("JsonNode: foreach over a " + element.ValueKind + ", not an array");
		}
		foreach (JsonElement item in element.EnumerateArray())
		{
			yield return new JsonNode(item);
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
