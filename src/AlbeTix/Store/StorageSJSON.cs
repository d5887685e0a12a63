using UnityEngine;
using System.IO;
using System.Collections.Generic;
using SimpleJSON;

namespace AlbeTix.Store
{
	/*
	//Map of JSON Model
	ROOT
	|--Products
	|	|--ProductA
	|		|--Value
	|	|--ProductB
	|		|--Value
	|--Currencies
	|	|--CurrencyA
	|		|--Stock
	|		|--Etc..
	|	|--CurrencyB
	|		|--Stock
	|		|--Etc..
	 */

	/// <summary>
	/// Store events Saver.
	/// This script ensures that the data(store stock, equipped items, derivated classes)
	/// will not be destroyed when the game is shut down or the application is paused.
	/// It uses jSon Format and store using the device Application.PersistentDataPath.
	/// </summary>
	public class StorageSJSON : MonoBehaviour
	{
		/// <summary>
		/// Relative to Application.persistentDataPath, which Read and Save combine with it.
		/// </summary>
		[SerializeField]
		protected string m_filePath;
			
		JSONNode m_root;
		JSONNode m_products;
		JSONNode m_currencies;
			
		#region Save Paths
		/// <summary>
		/// Gets the file path.
		/// </summary>
		/// <value>The file path.</value>
		public virtual string FilePath
		{
			get{return m_filePath;}
		}

		#endregion

		private void Awake()
		{
			Initialize();
		}

		protected virtual void Initialize ()
		{
			// Starts from an empty tree, so Set calls work before any Read. A Read that succeeds
			// replaces this tree.
			m_root = InstanceRoot ();
			m_currencies = new JSONClass ();
			m_products = new JSONClass ();

			m_root.Add ("Currencies",m_currencies);
			m_root.Add ("Products",m_products);
		}

		public virtual void SetValue(string key, string value)
		{
			// An empty key is ignored.
			if (key.Length <= 0)
				return;
			if (m_root != null)
			{
				m_root [key] = value;
			}
		}

		public virtual string GetValue(string key)
		{
			if (key.Length <= 0)
				return string.Empty;
			if (m_root != null)
			{
				return (string)m_root [key];
			}
			return string.Empty;
		}

		public virtual void SetCurrency(string id, Dictionary<string,string> serialization)
		{
			JSONClass newCurrencyStats = new JSONClass ();
			
			foreach(var record in serialization)
			{
				newCurrencyStats.Add (record.Key, record.Value);
			}
			// The stored node holds only the keys in this serialization.
			m_currencies.Add (id, newCurrencyStats);
		}

		public virtual Dictionary<string,string> GetCurrency(string id, Dictionary<string,string> serialization)
		{
			JSONNode save = m_currencies [id];
			
			if (save != null)
			{
				Dictionary<string,string> result = new Dictionary<string, string>();
				foreach(var record in serialization)
				{
					// Unlike StoragePlayerPrefs, every template key appears in the result; a key
					// missing from the file comes back as an empty string.
					if(save[record.Key] != null)
					{
						result.Add (record.Key, save[record.Key].Value);
					}
					else
					{
						result.Add (record.Key, string.Empty);
					}
				}
				return result;
			}
			// null means no node exists for this id.
			return null;
		}

		public virtual void SetProduct(string id, Dictionary<string,string> serialization)
		{
			JSONClass newProductStats = new JSONClass ();
			
			foreach(var record in serialization)
			{
				newProductStats.Add (record.Key, record.Value);
			}
			m_products.Add (id, newProductStats);
		}

		public virtual Dictionary<string,string> GetProduct(string id, Dictionary<string,string> serialization)
		{
			JSONNode save = m_products [id];
			
			if (save != null)
			{
				Dictionary<string,string> result = new Dictionary<string, string>();
				foreach(var record in serialization)
				{
					if(save[record.Key] != null)
					{
						result.Add (record.Key, save[record.Key].Value);
					}
					else
					{
						result.Add (record.Key, string.Empty);
					}
				}
				return result;
			}
			return null;
		}
			

		#region Save & Load
        protected virtual JSONNode InstanceRoot()
        {
            return new JSONClass();
        }

        protected virtual JSONNode InstanceRoot(string data)
        {
            return JSON.Parse(data);
        }

        /// <summary>
        /// Reads the JSON to file system.
        /// </summary>
        /// <returns></returns>
        public virtual bool Read()
		{
			string filePath = Path.Combine(Application.persistentDataPath, FilePath);
			
			if (!File.Exists (filePath))
			{
				// With no file, the in-memory tree is left unchanged.
				return false;
			}
			
			//StreamReader is used if a file has been found and prepare it for the load; the using block closes it.
			using (StreamReader sr = new StreamReader(filePath))
			{
	            //Carga hacia la variable del JSON; a file that does not parse leaves the data as it was.
	            JSONNode root = JSON.Parse(sr.ReadToEnd());
	            if(root != null)
	            {
	                m_root = root;
	                // Both section references are re-pointed into the loaded tree, so later Set
	                // calls write into the tree that Save writes out.
	                m_currencies = m_root["Currencies"];
	                m_products = m_root["Products"];
	            }

				return root != null;
			}
		}
			
		/// <summary>
		/// Saves the JSON to file system
		/// </summary>
		/// <returns></returns>
		public virtual bool Save()
		{
			//StreamWriter . This creates a new file on filesystem.
			//It can be modified to overwrite data, this can be done through the "Application.persistentDataPath".
			string path = Path.Combine(Application.persistentDataPath, m_filePath);
			// The whole tree is serialized. StreamWriter(path) replaces any existing file.
			string data = m_root.ToString();

			//StreamWriter needs to be closed in order to work properly: the using block closes it.
			using (StreamWriter sw = new StreamWriter(path))
			{
				sw.Write(data);
			}
			
			// Always true; I/O failures surface as exceptions instead of a false result.
			return true;
		}
		#endregion
	}
}
