using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeTix.Parse
{
    //
    // Parse Platform storage.
    //
	public class Parser
	{
		//
		// PARSER MEMBERS
		//

		#region MEMBERS
		// Members (constants).
		public const string RESERVED_FACEBOOK_USER_KEY = "FBUSER";
		/// <summary>
		/// FBUSER and DATA are written into every ParseObject this class manages, so no store key
		/// should use these names.
		/// </summary>
		public const string RESERVED_DATA_KEY = "DATA";

		// Members (constants)(private).
		const string PARSER_DEFAULT_CLASS = "APP";

		// Members (private).
		global::Parse.ParseObject m_currentParser;
		Dictionary<string, global::Parse.ParseObject> m_parsers;
		global::Parse.ParseUser m_user;
		IDictionary<string, string> m_data;
		#endregion

		//
		// PARSER PROPERTIES
		//

		#region PROPERTIES
		/// <summary>
		/// Sets an existent class or instances a new one with the specified 'value'; an empty 'value' sets none.
		/// </summary>
		public string currentClass
		{
			get
			{
				return (currentParser != null) ? currentParser.ClassName : string.Empty;
			}
			set
			{
				// Assigning the class that is already current does nothing and keeps its data
				// dictionary.
				if (value != this.currentClass)
				{
					global::Parse.ParseObject readyParser = null;
					
					// A cached object is reused. Otherwise a new ParseObject is created, and it is
					// cached only later by the currentParser setter. An empty value yields null,
					// which clears both the current object and its data.
					if (m_parsers.ContainsKey(value))
					{
						readyParser = m_parsers[value];
					}
					else if (value != string.Empty)
					{
						// Instances a new parser.
						readyParser = new global::Parse.ParseObject(value);			
					}

					this.currentParser = readyParser;
				}
			}
		}

        private global::Parse.ParseObject currentParser
        {
            get { return m_currentParser; }
            set
            {
                if (value != currentParser)
				{
					m_currentParser = value;

					// The object's DATA dictionary becomes m_data, or a new one if absent. Both
					// FBUSER and DATA are written back into the object so that SaveAsync sends the
					// data edited through Set.
					if (value != null)
					{
						// Try to obtain data.
						m_data = ObtainData(value);
						
						// Instantiate when data is null.
						if (m_data == null)
						{
							m_data = new Dictionary<string, string>();
						}

						value[RESERVED_FACEBOOK_USER_KEY] = m_user;
						value[RESERVED_DATA_KEY] = m_data;

						m_parsers[value.ClassName] = value;
					}
					else
					{
						// With no current object, m_data is null. KeyExists, Set and GetString
						// then dereference null, while Delete and Clear check for it.
						m_data = null;
					}
				}
            }
        }
        
        /// <summary>
        /// Gets a bool value indicating whether the storage is available now.
        /// </summary>
        /// <value><c>true</c> if available; otherwise, <c>false</c>.</value>
        public bool available
        {
			get
			{
				// Requires both a confirmed login and the "APP" class cached, which UserConfirmed
				// arranges after login.
				return (m_user != null && IsClassAvailable(PARSER_DEFAULT_CLASS));
			}
        }

		/// <summary>
		/// Gets the last time the current class instance was updated.
		/// </summary>
		public DateTime updatedAt
		{
			get
			{
				// UpdatedAt and CreatedAt are nullable, and .Value throws
				// InvalidOperationException for an object that has never been saved or fetched.
				return (m_currentParser != null) ? m_currentParser.UpdatedAt.Value : DateTime.MinValue;
			}
		}

		/// <summary>
		/// Gets the last time the current class instance was created.
		/// </summary>
		public DateTime createdAt
		{
			get
			{
				return (m_currentParser != null) ? m_currentParser.CreatedAt.Value : DateTime.MinValue;
			}
		}
		#endregion
		
		//
		// PARSER METHODS
		//

		#region METHODS
		// Starting point.
		public Parser()
		{
			// An empty dictionary is made up front so that Set and Get work before any class is
			// selected.
			m_parsers = new Dictionary<string, global::Parse.ParseObject>();
			m_data = new Dictionary<string, string>();
		}

		/// <summary>
		/// Ties in the local facebook key to the user account stored at Parse Platform.
		/// </summary>
		public void Login(LoginDelegate callback)
		{
			// Login needs an active Facebook session; without it the callback gets false at once.
			if (FB.IsLoggedIn)
			{
				// Link the current user to the specified parser.
				global::Parse.ParseFacebookUtils.LogInAsync(FB.UserId, FB.AccessToken, FB.AccessTokenExpiresAt).ContinueWith(
				t =>
				{
					if (!t.IsCanceled && !t.IsFaulted)
					{
						global::Parse.ParseUser user = t.Result;

						if (user != null)
						{
                            // An unlinked user is linked first. If linking fails the Parse session
                            // is logged out, and the callback result mirrors the link task.
                            if (!global::Parse.ParseFacebookUtils.IsLinked(user))
                            {
                                //
                                // Link a new user.
                                //
                                global::Parse.ParseFacebookUtils.LinkAsync(user, FB.UserId, FB.AccessToken, FB.AccessTokenExpiresAt).ContinueWith(t2 =>
                                        {
                                            if (!t2.IsCanceled && !t2.IsFaulted)
                                            {
                                                UserConfirmed(user);
                                            }
                                            else
                                            {
                                                // Something goes wrong, invalidate the account.
                                                global::Parse.ParseUser.LogOut();
                                            }

                                            // Call.
                                            if (callback != null) callback(this, !t2.IsCanceled && !t2.IsFaulted);
                                        });
                            }
                            else
                            {
                                //
                                // Link an existing user.
                                //
                                UserConfirmed(user);
                                
                                // Call.
                                if (callback != null) callback(this, true);
                            }
						}
						else if (callback != null) callback(this, false);
					}
					else if (callback != null) callback(this, false);
				});
			}
			else
			{
				if (callback != null) callback(this, false);
			}
		}

        private void UserConfirmed(global::Parse.ParseUser user)
        {
            // Now the user is validated.
            m_user = user;
            
            // FBUSER is stamped on every cached object so that later queries filtered by user find
            // what gets saved.
            if (m_user != null)
            {
                // Set the 'FBUSER' key to all local parsers.        
                foreach (KeyValuePair<string, global::Parse.ParseObject> pair in m_parsers)
                {
                    pair.Value[RESERVED_FACEBOOK_USER_KEY] = user;
                }
                
                // Query the last parser from the Parse Platform.
                ReadInternal(PARSER_DEFAULT_CLASS, (parser) =>
                    {
                        // Pull data as default if there isn't a storage parser yet.
                        if (currentParser == null)
                        {
                            // The fetched "APP" object becomes current only when no class is
                            // active yet; if nothing was found, a fresh "APP" object is used
                            // instead.
                            if (parser != null)
                            {
                                this.currentParser = parser;
                            }
                            else
                            {
                                //
                                // If data could not be loaded from Parse then create a default one.
                                //
                                this.currentParser = InstanceDefaultParser();
                            }
                        }
                        else
                        {
                            //
                            // Update data.
                            //
                            if (parser != null)
                            {
                                // This replaces only the cached entry. m_currentParser still
                                // refers to whatever object was current before.
                                m_parsers[parser.ClassName] = parser;
                            }
                        }
                    });
            }
        }

		/// <summary>
		/// Picks the object with the latest UpdatedAt; on a tie the first one seen wins, and an
		/// empty sequence gives null.
		/// </summary>
		private global::Parse.ParseObject PickParser(IEnumerable<global::Parse.ParseObject> data)
		{
			global::Parse.ParseObject pick = null;

			// Iterates all parsers located in the local storage.
			foreach (global::Parse.ParseObject parser_i in data)
			{
				// Is there any parser already buffered ?
				if (pick == null)
				{
					pick = parser_i;
				}
				else
				{
                    if (DateTime.Compare(parser_i.UpdatedAt.Value, pick.UpdatedAt.Value) > 0)
						pick = parser_i;
				}	
			}
			
			return pick;
		}

		private IDictionary<string, string> ObtainData(global::Parse.ParseObject parser)
		{
			if (parser.ContainsKey(RESERVED_DATA_KEY))
			{
				return parser.Get<IDictionary<string, string>>(RESERVED_DATA_KEY);
			}
			
			return null;
		}

		private global::Parse.ParseObject InstanceDefaultParser()
		{
			return new global::Parse.ParseObject(PARSER_DEFAULT_CLASS);
		}

		/// <summary>
		/// Determines if the provided key already exists in the Parser.
		/// </summary>
		public bool KeyExists(string key)
		{
			return m_data.ContainsKey(key);
		}

		/// <summary>
		/// Removes a key from the current class data form the Parser (if it exists).
		/// </summary>
		public void Delete(string key)
		{
			if (m_data != null)
			{
				m_data.Remove(key);
			}
		}

		/// <summary>
		/// Clears the data of the current class.
		/// </summary>
		public void Clear()
		{
			if (m_data != null)
			{
				m_data.Clear();
			}
		}

		/// <summary>
		/// Deletes the current class parser and clears the local data.
		/// </summary>
		public void Delete()
		{
			if (m_currentParser != null)
			{
				// DeleteAsync is not awaited. Local data is cleared immediately whatever the
				// remote outcome, and the object stays in m_parsers.
				m_currentParser.DeleteAsync();
				
				Clear();
			}
		}

		/// <summary>
		/// Set the specified key and value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void Set(string key, string value)
		{
			m_data[key] = value;
		}
		
		public void Set(string key, int value)
		{
			// Numbers are stored using the current culture, so 1.5 may be stored as "1,5".
			// GetFloat parses with the current culture too, which keeps round trips consistent
			// only on the same device locale.
			Set(key, value.ToString());
		}
		
		public void Set(string key, float value)
		{
			Set(key, value.ToString());
		}
		
		public void Set(string key, bool value)
		{
			Set(key, value.ToString());
		}
		
		public int GetInt(string key, int defaultValue)
		{
            // A stored value that does not parse throws FormatException. A missing key round-trips
            // through defaultValue.ToString() instead.
            return int.Parse(GetString(key, defaultValue.ToString()));
		}
		
		public float GetFloat(string key, float defaultValue)
		{
            return float.Parse(GetString(key, defaultValue.ToString()));
		}
		
		public bool GetBool(string key, bool defaultValue)
		{
            return bool.Parse(GetString(key, defaultValue.ToString()));
		}
		
		public string GetString (string key, string defaultValue)
		{
			string value = defaultValue;
			
			if (m_data.ContainsKey(key))
			{
				value = m_data[key];
			}

			return value;
		}

		/// <summary>
		/// Reads all the parser data located at the specified class.
		/// </summary>
		/// <param name="className">The name of the class to be read.</param>
		private void ReadInternal(string className, ReadInternalDelegate callback)
        {
            // User is reliable.
            global::Parse.ParseObject.GetQuery(className).WhereEqualTo(RESERVED_FACEBOOK_USER_KEY, m_user).FindAsync()
					  .ContinueWith(t =>
					              {
			                           if (!t.IsCanceled && !t.IsFaulted)
			                           {
										   // Chooses the most updated instance of a parser .
			                               global::Parse.ParseObject parser = PickParser(t.Result);

			                               // Call.
			                               if (callback != null) callback(parser);
			                           }
									   else
									   {
										   // Call.
										   if (callback != null) callback(null);
									   }
					              });
		}

        /// <summary>
        /// A found object is cached under its class name but is not made current.
        /// </summary>
        public void Read(string className, ReadDelegate callback)
        {
            ReadInternal(className, (parser) =>
            {
                if (parser != null)
                {
                    // Cache.
                    m_parsers[parser.ClassName] = parser;
                }

                if (callback != null) callback(this, parser != null);
            });
        }

		/// <summary>
		/// Saves the data to the Parse platform.
		/// </summary>
		public bool Save(SaveDelegate callback)
		{
            int i = 0;
            int count = m_parsers.Count;
            bool result = true;

            // With nothing cached, the callback gets false immediately and no saves start.
            if (count == 0 && callback != null) callback(this, false);

            foreach (KeyValuePair<string, global::Parse.ParseObject> pair in m_parsers)
            {
                Save(pair.Value,
                    (ps, b) =>
                    {
                        if (!b) result = false;

                        // The callback fires once, when the last save finishes. For example, with
                        // 3 classes the third completion raises i to 3 and reports true only if
                        // all three succeeded.
                        if (System.Threading.Interlocked.Increment(ref i) >= count)
                        {
                            // Call.
                            if (callback != null) callback(this, result);
                        }
                    });
            }
            
            // True means at least one save was attempted, not that any save succeeded.
            return count > 0;
        }
 
        /// <summary>
        /// Saves the data to the Parse platform.
        /// </summary>
        public bool Save(string className, SaveDelegate callback)
        {
            bool success = false;
            
            global::Parse.ParseObject parser = m_parsers.ContainsKey(className) ? m_parsers[className] : null;
            
            if (parser != null)
            {
                success = Save(parser, callback);
            }

            return success;
        }

        private bool Save(global::Parse.ParseObject parser, SaveDelegate callback)
        {
            IDictionary<string, string> data = ObtainData(parser);

            bool success = false;

            // Saving requires the object to carry DATA and a logged-in user; otherwise the
            // callback gets false synchronously.
            if (data != null && m_user != null)
            {
                // Save.
                parser.SaveAsync().ContinueWith(t =>
                {
                    // Call.
                    if (callback != null) callback(this, !t.IsCanceled && !t.IsFaulted);
                });

                success = true;
            }
            else
            {
                // Call.
                if (callback != null) callback(this, false);
            }
            
            return success;
        }

        public bool IsClassAvailable(string className)
        {
            return m_parsers.ContainsKey(className);
        }
        #endregion

		//
		// DELEGATES
		//
		
		//
		// Delegates (definitions).
		//
		public delegate void LoginDelegate(Parser storage, bool result);

        public delegate void ReadDelegate(Parser storage, bool result);
        public delegate void ReadInternalDelegate(global::Parse.ParseObject parser);

		public delegate void SaveDelegate(Parser storage, bool result);
	}
}
