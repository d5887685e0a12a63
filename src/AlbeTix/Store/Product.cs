/*
 * Serializable base record for a store item, holding an id, an IAP id provider, a name, a
 * description, an equipped flag and a float stock. Stock also serves as ownership: IsBought is
 * simply stock above zero, and IsIAP defers to the provider. Serialize and Deserialize convert
 * stock and the equipped flag to and from a string dictionary, using invariant-culture numbers.
 * Equality and hashing both use only the id, so two instances with the same id count as the same
 * product in hashed collections.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AlbeTix.Store
{
	/// <summary>
	/// Base product require to create new kind of product that store could have
	/// </summary>
	[Serializable]
	public class Product
	{
		/// <summary>
		/// Unique key for this product: Equals and GetHashCode compare on it, and MyStore stores
		/// and reads saved state under it.
		/// </summary>
		[SerializeField]
		string m_id;

		[SerializeField]
		IAPIdProvider m_iapIdProvider;

		[SerializeField]
		string m_description;

		[SerializeField]
		string m_name;

		[SerializeField]
		bool m_equipped;

		[SerializeField]
		float m_stock;

		/// <summary>
		/// Equipped always starts false; a saved equipped state only comes back later through
		/// Deserialize.
		/// </summary>
		public Product(string id,IAPIdProvider iaps,string name,string description, float quantity)
		{
			this.id = id;
			this.iapIdProvider = iaps;
			this.stock = quantity;
			this.m_description = description;
			this.m_name = name;
			this.m_equipped = false;
		}

		/// <summary>
		/// Product Unique ID 
		/// </summary>
		/// <value>The identifier.</value>
		public string id
		{
			get
            {
                return m_id;
            }
			set
            {
                m_id = value;
            }
		}

		/// <summary>
		/// IAP CONTAINER ID
		/// </summary>
		/// <value>The iap identifier.</value>
		public IAPIdProvider iapIdProvider
		{
			get{return m_iapIdProvider;}
			set{m_iapIdProvider = value;}
		}
			
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string description
		{
			get
            {
                return m_description;
            }
			set
            {
                m_description = value;
            }
		}

		/// <summary>
		/// Gets or sets the name of the product.
		/// </summary>
		/// <value>The name.</value>
		public string name
		{
			get
            {
                return m_name;
            }
			set
            {
                m_name = value;
            }
		}

		/// <summary>
		/// Gets or sets the equipped state of the product.
		/// </summary>
		/// <value><c>true</c> if equipped; otherwise, <c>false</c>.</value>
		public bool equipped
		{
			get
            {
                return m_equipped;
            }
			set
            {
                m_equipped = value;
            }
		}

		/// <summary>
		/// The amount that that store has of this product
		/// </summary>
		public float stock
		{
			get
            {
                return m_stock;
            }
			set
            {
                m_stock = value;
            }
		}

		/// <summary>
		/// Determines whether this product has bought the instance.
		/// </summary>
		/// <returns><c>true</c> if this instance is bought; otherwise, <c>false</c>.</returns>
		public virtual bool IsBought()
		{
			// Any positive stock counts as bought, so 0.5 is bought while 0 or a negative value is
			// not; subclasses may override this rule.
			if(stock>0)
				return true;
			return false;
		}
	
		/// <summary>
		/// Determines whether there is IAP FOr Product.
		/// </summary>
		/// <returns><c>true</c> if this product can be buyable with real dinero; otherwise, <c>false</c>.</returns>
		public virtual bool IsIAP()
		{
			// The result comes entirely from the provider's AnyValidId, so a product counts as IAP
			// exactly when its provider reports a valid id.
			return iapIdProvider.AnyValidId ();
		}

		/// <summary>
		/// Serialize this instance to key-values dictionary.
		/// </summary>
        public virtual Dictionary<string,string> Serialize()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // Stock is written under both Quantity and Stock with the same invariant-culture text,
            // so 2.5 becomes "2.5" under both keys on any device locale, and Deserialize can read
            // either key.
            data.Add("Quantity", stock.ToString(System.Globalization.CultureInfo.InvariantCulture));
            data.Add("Stock", stock.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // bool.ToString yields "True" or "False", which bool.Parse in Deserialize accepts
            // back.
            data.Add("Equipped", equipped.ToString());

            return data;
        }

		/// <summary>
		/// Deserialize the specified keys.
		/// </summary>
		/// <param name="keys">Keys.</param>
		public virtual bool Deserialize(Dictionary<string,string> keys)
		{
			// Null input leaves every field untouched and returns false; a dictionary that lacks
			// some keys still returns true, with only the keys present applied.
			if (keys == null)
				return false;

			if (keys.ContainsKey ("Stock"))
			{
				// float.Parse with the invariant culture expects a dot decimal separator and
				// throws on text it cannot parse, so a malformed entry stops the load at this
				// point.
				this.stock = float.Parse (keys ["Stock"], System.Globalization.CultureInfo.InvariantCulture);
			}

			if (keys.ContainsKey ("Quantity"))
			{
				float quantity = float.Parse (keys ["Quantity"], System.Globalization.CultureInfo.InvariantCulture);
				// Quantity can only raise stock. With Stock "1" and Quantity "3" the result is 3;
				// with Stock "3" and Quantity "1" it stays 3.
				if(quantity>this.stock)
				{
					this.stock = quantity;
				}
			}

			if (keys.ContainsKey ("Equipped"))
			{
				this.equipped = bool.Parse (keys ["Equipped"]);
			}

			return true;
		}
			
		/// <summary>
		/// Determines whether the specified <see cref="AlbeTix.Store.Product"/> is equal to the current instance.
		/// </summary>
		/// <param name="obj">The <see cref="AlbeTix.Store.Product"/> to compare with the current instance.</param>
		/// <returns><c>true</c> if the specified <see cref="AlbeTix.Store.Product"/> is equal to the current
		/// instance; otherwise, <c>false</c>.</returns>
		public override bool Equals (object obj)
		{
			// A subclass instance also matches, so any two products with equal ids are equal
			// whatever their type; anything that is not a Product falls back to reference
			// equality.
			if(obj is Product)
			{
				Product p2 = (Product)obj;
				return p2.id.Equals(this.id);
			}

			return base.Equals (obj);
		}

		/// <summary>
		/// Serves as a hash function for a <see cref="AlbeTix.Store.Product"/> object.
		/// </summary>
		/// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
		public override int GetHashCode ()
		{
			// Hashes only the id, matching Equals, so dictionary and set lookups stay consistent
			// as long as the id is not changed after insertion.
			return id.GetHashCode();
		}
	}

}
