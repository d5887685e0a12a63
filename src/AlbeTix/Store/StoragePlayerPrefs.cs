using UnityEngine;
using System.Collections.Generic;

namespace AlbeTix.Store
{
	/// <summary>
	/// Store events Saver.
	/// This script ensures that the data(store stock, equipped items, derivated classes)
	/// will not be destroyed when the game is shut down or the application is paused.
	/// It stores the values as strings in the device PlayerPrefs.
	/// </summary>
	public class StoragePlayerPrefs : MonoBehaviour
	{
		/// <summary>
		/// A stored key is prefix + separator + id + separator + subkey. With the empty separator,
		/// product "sword" and subkey "Stock" give "prdswordStock". Changing a prefix or the
		/// separator changes every key, so values saved under the old keys are no longer found.
		/// </summary>
		[SerializeField]
		string m_productPrefix="prd";
		[SerializeField]
		string m_currencyPrefix="crry";
		[SerializeField]
		string m_separator=string.Empty;
		
		/// <summary>
		/// Sets the currency.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="serialization">Serialization.</param>
		public virtual void SetCurrency(string id, Dictionary<string, string> serialization)
		{
			foreach( var record in serialization )
			{
				// Records with an empty key or an empty value are skipped, so an existing stored
				// value is never overwritten with an empty one.
				if( record.Key != string.Empty && record.Value != string.Empty )
					PlayerPrefs.SetString (BuildCurrencyKey(id,record.Key), record.Value);
			}
		}

		/// <summary>
		/// Gets the currency.
		/// </summary>
		/// <returns>The currency.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="serialization">Serialization.</param>
		public virtual Dictionary<string, string> GetCurrency(string id, Dictionary<string, string> serialization)
		{
			// The serialization is a template of keys and fallback values. Only keys already
			// present in PlayerPrefs are returned, and a stored empty string falls back to the
			// template value.
			Dictionary<string, string> result = new Dictionary<string, string>();
			
			foreach( var record in serialization )
			{
				if( record.Key != string.Empty )
				{
					string key = BuildCurrencyKey(id,record.Key);
					if( PlayerPrefs.HasKey( key ) )
					{
						string value = PlayerPrefs.GetString( key , string.Empty );
						if(value != string.Empty)
							result.Add( record.Key , value );
						else
							result.Add( record.Key , record.Value );
					}
					
				}
				
			}
			
			// null when nothing is stored; Product.Deserialize then changes nothing.
			return result.Count>0 ? result : null;
		}

		/// <summary>
		/// Sets the product.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="serialization">Serialization.</param>
		public virtual void SetProduct(string id, Dictionary<string, string> serialization)
		{
			foreach( var record in serialization )
			{
				if( record.Key != string.Empty && record.Value != string.Empty )
					PlayerPrefs.SetString (BuildProductKey(id,record.Key), record.Value);
			}
		}

		/// <summary>
		/// Gets the product.
		/// </summary>
		/// <returns>The product.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="serialization">Serialization.</param>
		public virtual Dictionary<string, string> GetProduct(string id, Dictionary<string, string> serialization)
		{
			// Same template rules as GetCurrency, but using product keys.
			Dictionary<string, string> result = new Dictionary<string, string>();
			
			foreach( var record in serialization )
			{
				if( record.Key != string.Empty )
				{
					string key = BuildProductKey(id,record.Key);
					if( PlayerPrefs.HasKey( key ) )
					{
						string value = PlayerPrefs.GetString( key , string.Empty );
						if(value != string.Empty)
							result.Add( record.Key , value );
						else
							result.Add( record.Key , record.Value );
					}
				}
				
			}
			
			return result.Count>0 ? result : null;
		}

		/// <summary>
		/// Read this instance.
		/// </summary>
		public virtual bool Read()
		{
			// GetProduct and GetCurrency query PlayerPrefs directly, so there is nothing to load
			// up front.
			return true;
		}

		/// <summary>
		/// Save this instance.
		/// </summary>
		public virtual bool Save()
		{
			// Flushes every SetString to disk right away instead of waiting for the application to
			// quit.
			PlayerPrefs.Save ();
			return true;
		}


		/// <summary>
		/// Builds the currency key.
		/// </summary>
		/// <returns>The currency key.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="serialization">Serialization.</param>
		public string[] BuildCurrencyKey(string id, Dictionary<string, string> serialization)
		{
			// One key for each non-empty template key, in dictionary enumeration order.
			List<string>  result = new List<string>();

			foreach( var record in serialization )
			{
				if( record.Key != string.Empty )
					result.Add(BuildCurrencyKey(id,record.Key));
			}

			return result.ToArray();
		}

		/// <summary>
		/// Builds the currency key.
		/// </summary>
		/// <returns>The currency key.</returns>
		/// <param name="id">Identifier.</param>
		public string BuildCurrencyKey(string id)
		{
			return m_currencyPrefix+m_separator+id;
		}

		/// <summary>
		/// Builds the currency key.
		/// </summary>
		/// <returns>The currency key.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="subK">Sub k.</param>
		public string BuildCurrencyKey(string id, string subK)
		{
			return BuildCurrencyKey(id)+m_separator+subK;
		}

		/// <summary>
		/// Builds the product key.
		/// </summary>
		/// <returns>The product key.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="serialization">Serialization.</param>
		public string[] BuildProductKey(string id, Dictionary<string, string> serialization)
		{
			List<string>  result = new List<string>();

			foreach( var record in serialization )
			{
				if( record.Key != string.Empty )
					result.Add(BuildProductKey(id,record.Key));
			}

			return result.ToArray();
		}

		/// <summary>
		/// Builds the product key.
		/// </summary>
		/// <returns>The product key.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="subK">Sub k.</param>
		public string BuildProductKey(string id, string subK)
		{
			return BuildProductKey(id)+m_separator+subK;
		}

		/// <summary>
		/// Builds the product key.
		/// </summary>
		/// <returns>The product key.</returns>
		/// <param name="id">Identifier.</param>
		public string BuildProductKey(string id)
		{
			return m_productPrefix+m_separator+id;
		}
	}
}
