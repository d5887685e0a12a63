using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeTix.Store
{
	[Serializable]
    public class Currency
    {
        //
        // CURRENCY MEMBERS
        //

        #region MEMBERS
        // Members (serialized).
        [SerializeField] string m_id;
        [SerializeField] float m_stock;
        [SerializeField] string m_name;
        #endregion

        //
        // CURRENCY INTERFACE
        //
        public Currency(string id, float stock, string name)
        {
            this.id = id;
            this.stock = stock;
            this.name = name;
        }
		
        #region PROPERTIES
        /// <summary>Gets the id of the current currency.</summary>
        public string id
        {
            get { return m_id; }
            set { m_id = value; }
        }         

        /// <summary>Gets the amount avilable.</summary>
        public float stock
        {
            get { return m_stock; }
            set { m_stock = value; }
        }

        /// <summary>Gets the stock string identifier of the current stock.</summary>
        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        #endregion

        //
        // CURRENCY METHODS
        //

        #region VIRTUALS
        /// <summary>Serializes the information of the current wallet sotck.</summary>
        public virtual Dictionary<string, string> Serialize()
        {
            Dictionary<string, string> serialization = new Dictionary<string, string>();
            // Invariant culture writes 1.5 as "1.5" on every device locale, and Deserialize parses
            // with the same culture.
            serialization.Add("Stock", stock.ToString(System.Globalization.CultureInfo.InvariantCulture));
            
            return serialization;
        }

        /// <summary>Sets the current wallet stock deserializing my values.</summary>
        public virtual bool Deserialize(Dictionary<string, string> keys)
        {
            // Null, as returned by GetCurrency when nothing is stored, gives false. A dictionary
            // without "Stock" leaves stock unchanged but still returns true, and a malformed value
            // makes float.Parse throw.
            if (keys == null) return false;
            
            if (keys.ContainsKey("Stock")) stock = float.Parse(keys["Stock"], System.Globalization.CultureInfo.InvariantCulture);
            
            return true;
        }
        #endregion
    }
}
