// Stand-in for the JSONObject data reader (library not available): a JSON tree, parsed by System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL,
		BAKED,
	}

	public Type type = Type.NULL;
	/// <summary>Children of an array or object (an object's in the order of <see cref="keys"/>).</summary>
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public float n;
	public long i;
	public bool b;

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.ARRAY || t == Type.OBJECT)
		{
			list = new List<JSONObject>();
		}
		if (t == Type.OBJECT)
		{
			keys = new List<string>();
		}
	}

	/// <summary>
	/// Empty or malformed text throws a JsonException in this stub; the library's parser does not
	/// throw on it.
	/// </summary>
	public JSONObject(string text)
	{
		using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
		{
			Read(doc.RootElement);
		}
	}

	private JSONObject(JsonElement e)
	{
		Read(e);
	}

	private void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
			foreach (JsonProperty p in e.EnumerateObject())
			{
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			list = new List<JSONObject>();
			foreach (JsonElement item in e.EnumerateArray())
			{
				list.Add(new JSONObject(item));
			}
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			double d = e.GetDouble();
			n = (float)d;
			i = e.TryGetInt64(out long whole) ? whole : (long)d;
			b = d != 0;
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.GetBoolean();
			break;
		}
	}

	public float f { get { return n; } }

	/// <summary>The field named <paramref name="key"/>, or null when absent.</summary>
	public JSONObject this[string key]
	{
		get
		{
			int k = keys == null ? -1 : keys.IndexOf(key);
			return k < 0 ? null : list[k];
		}
	}

	/// <summary>The child at <paramref name="index"/>, or null when out of range.</summary>
	public JSONObject this[int index]
	{
		get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
	}

	public static implicit operator bool(JSONObject o)
	{
		return o != null;
	}

	/// <summary>Freezes the object as its serialised text.</summary>
	public void Bake()
	{
		if (type != Type.BAKED)
		{
			str = ToString();
			type = Type.BAKED;
		}
	}

	public override string ToString()
	{
		if (type == Type.BAKED)
		{
			return str;
		}
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			{
				Write(writer);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
		case Type.STRING:
			w.WriteStringValue(str);
			break;
		case Type.NUMBER:
			if (i == n)
			{
				w.WriteNumberValue(i);
			}
			else
			{
				w.WriteNumberValue(n);
			}
			break;
		case Type.BOOL:
			w.WriteBooleanValue(b);
			break;
		case Type.OBJECT:
			w.WriteStartObject();
			for (int k = 0; k < list.Count; k++)
			{
				w.WritePropertyName(keys[k]);
				list[k].Write(w);
			}
			w.WriteEndObject();
			break;
		case Type.ARRAY:
			w.WriteStartArray();
			foreach (JSONObject item in list)
			{
				item.Write(w);
			}
			w.WriteEndArray();
			break;
		case Type.BAKED:
			w.WriteRawValue(str);
			break;
		default:
			w.WriteNullValue();
			break;
		}
	}
}
