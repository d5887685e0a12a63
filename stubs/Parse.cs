// Stand-in for the Parse SDK and its server (Parse): a plain replacement so the game's scripts run here; not the SDK.
// The server is process memory: saved objects are kept as copies and found again by a query on their class and key.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	/// <summary>An object of a class, with key/values, saved to the in-memory server.</summary>
	public class ParseObject
	{
		// The server: a copy of each saved object by its id.
		static readonly Dictionary<int, ParseObject> s_server = new Dictionary<int, ParseObject>();
		static int s_lastId;

		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
		readonly string m_className;
		int m_id;

		public ParseObject(string className) { m_className = className; }

		public string ClassName { get { return m_className; } }
		public DateTime? CreatedAt { get; private set; }
		public DateTime? UpdatedAt { get; private set; }

		public object this[string key]
		{
			get { return m_values[key]; }
			set { m_values[key] = value; }
		}

		public bool ContainsKey(string key) { return m_values.ContainsKey(key); }
		public T Get<T>(string key) { return (T)m_values[key]; }

		/// <summary>Stores a copy in the server; the first save creates the object there.</summary>
		public Task SaveAsync()
		{
			lock (s_server)
			{
				if (m_id == 0)
				{
					m_id = ++s_lastId;
					CreatedAt = DateTime.Now;
				}
				UpdatedAt = DateTime.Now;
				s_server[m_id] = Copy();
			}
			return Task.CompletedTask;
		}

		public Task DeleteAsync()
		{
			lock (s_server) s_server.Remove(m_id);
			return Task.CompletedTask;
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className, null, null); }

		/// <summary>Copies of the saved objects of the class whose key equals the value (all of the class without a key).</summary>
		internal static List<T> Find<T>(string className, string key, object value) where T : ParseObject
		{
			List<T> found = new List<T>();
			lock (s_server)
			{
				foreach (ParseObject saved in s_server.Values)
				{
					if (saved.m_className == className && (key == null || (saved.m_values.ContainsKey(key) && Equals(saved.m_values[key], value))))
						found.Add((T)saved.Copy());
				}
			}
			return found;
		}

		/// <summary>A copy with its own string tables, so changes stay local until saved.</summary>
		ParseObject Copy()
		{
			ParseObject copy = new ParseObject(m_className);
			copy.m_id = m_id;
			copy.CreatedAt = CreatedAt;
			copy.UpdatedAt = UpdatedAt;
			foreach (KeyValuePair<string, object> pair in m_values)
			{
				IDictionary<string, string> table = pair.Value as IDictionary<string, string>;
				copy.m_values[pair.Key] = (table != null) ? new Dictionary<string, string>(table) : pair.Value;
			}
			return copy;
		}

		/// <summary>Test-only: empties the server (objects and users).</summary>
		public static void TestClearServer()
		{
			lock (s_server) s_server.Clear();
			ParseFacebookUtils.ClearUsers();
		}
	}

	/// <summary>A query on one class, with one key that must equal a value.</summary>
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string m_className;
		readonly string m_key;
		readonly object m_value;

		internal ParseQuery(string className, string key, object value)
		{
			m_className = className;
			m_key = key;
			m_value = value;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value) { return new ParseQuery<T>(m_className, key, value); }

		public Task<IEnumerable<T>> FindAsync() { return Task.FromResult<IEnumerable<T>>(ParseObject.Find<T>(m_className, m_key, m_value)); }
	}

	/// <summary>A user account.</summary>
	public class ParseUser : ParseObject
	{
		internal string m_facebookId;

		public ParseUser() : base("_User") { }

		public static void LogOut() { }
	}

	/// <summary>Logs users in with a facebook account.</summary>
	public static class ParseFacebookUtils
	{
		// The server's users by facebook id.
		static readonly Dictionary<string, ParseUser> s_users = new Dictionary<string, ParseUser>();

		/// <summary>Logs in the user linked to the facebook id, made and linked the first time.</summary>
		public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration)
		{
			ParseUser user;
			lock (s_users)
			{
				if (!s_users.TryGetValue(userId, out user))
				{
					user = new ParseUser();
					user.m_facebookId = userId;
					s_users[userId] = user;
				}
			}
			return Task.FromResult(user);
		}

		public static bool IsLinked(ParseUser user) { return user.m_facebookId != null; }

		public static Task LinkAsync(ParseUser user, string userId, string accessToken, DateTime expiration)
		{
			lock (s_users)
			{
				user.m_facebookId = userId;
				s_users[userId] = user;
			}
			return Task.CompletedTask;
		}

		internal static void ClearUsers() { lock (s_users) s_users.Clear(); }
	}
}
