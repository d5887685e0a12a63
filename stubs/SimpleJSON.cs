// Replacement for the SimpleJSON library (SimpleJSON), which the package registry does not serve: it hands JSON
// parsing and writing on to System.Text.Json; only what the game's scripts call.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	/// <summary>A JSON value; a missing key reads as a node that compares == null.</summary>
	public class JSONNode
	{
		// The wrapped node (null when missing); children are read and written in place.
		readonly JsonNode m_node;

		internal JSONNode(JsonNode node) { m_node = node; }

		public JSONNode this[string key]
		{
			get
			{
				JsonObject obj = m_node as JsonObject;
				JsonNode child;
				return new JSONNode((obj != null && obj.TryGetPropertyValue(key, out child)) ? child : null);
			}
			set { m_node.AsObject()[key] = value.m_node; }
		}

		/// <summary>The text of a value (empty for objects and missing keys).</summary>
		public string Value { get { return (m_node is JsonValue) ? m_node.ToString() : string.Empty; } }

		/// <summary>Sets the key, replacing what it held.</summary>
		public void Add(string key, JSONNode node) { this[key] = node; }

		public override string ToString() { return (m_node != null) ? m_node.ToJsonString() : string.Empty; }

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null) return (object)a == null || a.m_node == null;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		public static implicit operator JSONNode(string s) { return new JSONNode(JsonValue.Create(s)); }
		public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }
	}

	/// <summary>A JSON object.</summary>
	public class JSONClass : JSONNode
	{
		public JSONClass() : base(new JsonObject()) { }
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return new JSONNode(JsonNode.Parse(aJSON)); }
	}
}
