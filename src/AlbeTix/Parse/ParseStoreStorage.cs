/*
 * Maps store currencies and products onto flat string keys in a Parser, under the fixed class name
 * BXSTORE. Each Set or Get method first saves the parser's current class and switches to BXSTORE.
 * It then reads or writes one key per entry of the given dictionary and switches back, so other
 * code using the same parser keeps its own class. Keys are built as prefix, separator, id,
 * separator, sub key. Read and Save act on the whole BXSTORE class and pass this component, not
 * the parser, to the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeTix.Parse
{
    //
    // An extension of Parser class made for Store.
    //
	public class ParseStoreStorage : MonoBehaviour
    {
        //
        // PARSESTORESTORAGE MEMBERS
        //

        #region MEMBERS
        // Members (constants).
        public const string STORAGE_CLASS_NAME = "BXSTORE";

        // Members (serializable).
        [SerializeField] string m_productPrefix = "prd";
        [SerializeField] string m_currencyPrefix = "crry";
        /// <summary>
        /// Inserted between the prefix and the id, and between the id and the sub key. With the
        /// default empty value, product "sword" with sub key "price" becomes "prdswordprice", while
        /// "_" gives "prd_sword_price".
        /// </summary>
        [SerializeField] string m_separator = string.Empty;

        // Members (private).
        Parser m_parser;
        #endregion

        //
        // PARSESTORESTORAGE PROPERTIES
        //

        #region PROPERTIES
        /// <summary>
        /// Gets a bool value indicating whether the storage is available now.
        /// </summary>
        /// <value><c>true</c> if available; otherwise, <c>false</c>.</value>
        public bool available
        {
            // Checks the BXSTORE class specifically, whereas Read and Save check the parser's own
            // available flag instead.
            get { return parser.IsClassAvailable(STORAGE_CLASS_NAME); }
        }

        public Parser parser
        {
            get
            {
                // Created lazily on first access, so the component works without anyone assigning
                // a parser; assigning null makes the next access create a fresh one.
                if (m_parser == null)
                {
                    m_parser = new Parser();
                }

                return m_parser;
            }
            set
            {
                m_parser = value;
            }
        }
        #endregion

        //
        // PARSESTORESTORAGE VIRTUALS
        //

        #region METHODS
        public virtual void SetCurrency(string id, Dictionary<string, string> serialization)
        {
            // Save last class name.
            string last = parser.currentClass;

            // Set the current class.
            parser.currentClass = STORAGE_CLASS_NAME;
            
            // Serializes 'stock' and cached the value in the local storage.
            foreach (KeyValuePair<string, string> pair in serialization)
            {
                // Empty keys or empty values are skipped, so an empty value never overwrites what
                // is already stored.
                if (pair.Key != string.Empty && pair.Value != string.Empty)
                    parser.Set(BuildCurrencyKey(id, pair.Key), pair.Value);
            }

            // Set the last class.
            parser.currentClass = last;
        }
        
        /// <summary>
        /// Only the keys of serialization decide which entries are looked up; its values serve as
        /// fallbacks.
        /// </summary>
        public virtual Dictionary<string, string> GetCurrency(string id, Dictionary<string, string> serialization)
        {
            // Save last class name.
            string last = parser.currentClass;

            // Set the current class.
            parser.currentClass = STORAGE_CLASS_NAME;
            
            Dictionary<string, string> storage = new Dictionary<string, string>();

            // Deserializes 'stock' and cached the value in the local storage.
            foreach (KeyValuePair<string, string> pair in serialization)
            {
                if (pair.Key != string.Empty)
                {
                    string key = BuildCurrencyKey(id, pair.Key);

                    // A key with no stored entry is left out of the result entirely, rather than
                    // falling back to the value passed in.
                    if (parser.KeyExists(key))
                    {
                        string value = parser.GetString(key, string.Empty);

                        // A stored but empty value is replaced by the caller's value for that key,
                        // e.g. stored "" with input {"price":"10"} yields {"price":"10"}.
                        if (value != string.Empty)
                        {
                            // Cannot collide, since each key comes from a dictionary and is added
                            // at most once.
                            storage.Add(pair.Key, value);
                        }
                        else
                        {
                            storage.Add(pair.Key, pair.Value);
                        }
                    }
                }
            }
            
            // Set the last class.
            parser.currentClass = last;

            // Returns null rather than an empty dictionary when no key was found, so callers must
            // check for null.
            return (storage.Count > 0) ? storage : null;
        }

        /// <summary>
        /// Same steps as SetCurrency but with product keys; both write into the BXSTORE class, so a
        /// product and a currency with the same id are kept apart only by their different prefixes.
        /// </summary>
        public virtual void SetProduct(string id, Dictionary<string, string> serialization)
        {
            // Save last class name.
            string last = parser.currentClass;
            
            // Set the current class.
            parser.currentClass = STORAGE_CLASS_NAME;
         
            // Serializes 'stock' and cached the value in the local storage.
            foreach (KeyValuePair<string, string> pair in serialization)
            {
                if (pair.Key != string.Empty && pair.Value != string.Empty)
                    parser.Set(BuildProductKey(id, pair.Key), pair.Value);
            }

            // Set the last class.
            parser.currentClass = last;
        }
        
        /// <summary>
        /// Mirrors GetCurrency with product keys: missing keys are omitted, empty stored values
        /// fall back to the input, and an empty result gives null.
        /// </summary>
        public virtual Dictionary<string, string> GetProduct(string id, Dictionary<string, string> serialization)
        {
            // Save last class name.
            string last = parser.currentClass;

            // Set the current class.
            parser.currentClass = STORAGE_CLASS_NAME;
            
            Dictionary<string, string> storage = new Dictionary<string, string>();

            // Deserializes 'stock' and cached the value in the local storage.
            foreach (KeyValuePair<string, string> pair in serialization)
            {
                if (pair.Key != string.Empty)
                {
                    string key = BuildProductKey(id, pair.Key);
                    
                    if (parser.KeyExists(key))
                    {
                        string value = parser.GetString(key, string.Empty);
                        
                        if (value != string.Empty)
                        {
                            storage.Add(pair.Key, value);
                        }
                        else
                        {
                            storage.Add(pair.Key, pair.Value);
                        }

                    }
                }
            }

            // Set the last class.
            parser.currentClass = last;

            return (storage.Count > 0) ? storage : null;
        }

        /// <summary>
        /// Reads the current store parser.
        /// </summary>
        public virtual void Read(ReadDelegate callback)
        {
            // When the parser is unavailable, nothing is read and the callback is never called, so
            // a caller waiting on it gets no signal.
            if (parser.available)
            {
                // The storage argument supplied by the parser is dropped; the callback receives
                // this component so it can reach its key builders.
                parser.Read(STORAGE_CLASS_NAME, (storage, result) =>
                    {
                        // Call.
                        if (callback != null) callback(this, result);
                    });
            }
        }

        /// <summary>
        /// Saves the current store parser.
        /// </summary>
        public virtual bool Save(SaveDelegate callback)
        {
            bool success = false;

            // If the parser is unavailable, this returns false and the callback is not invoked.
            if (parser.available)
            {
                // The return value is whatever the parser's Save reports at call time; the saved
                // flag reaches the callback separately through the lambda.
                success = parser.Save(STORAGE_CLASS_NAME, (storage, saved) =>
                    {
                        // Call.
                        if (callback != null) callback(this, saved);
                    });
            }

            return success;
        }

        /// <summary>
        /// Builds a currency specific storage for and specific serialization.
        /// </summary>
        public string[] BuildCurrencyKey(string id, Dictionary<string, string> serialization)
        {
            // Builds full key names for every non-empty key of serialization, in the dictionary's
            // enumeration order, without touching the parser; values are ignored.
            List<string> keys = new List<string>();

            foreach (KeyValuePair<string, string> pair in serialization)
            {
                if (pair.Key != string.Empty)
                {
                    keys.Add(BuildCurrencyKey(id, pair.Key));
                }
            }

            return keys.ToArray();
        }

        /// <summary>
        /// Builds a currency specific storage tag.
        /// </summary>
        public string BuildCurrencyKey(string id)
        {
            return m_currencyPrefix + m_separator + id;
        }

        /// <summary>
        /// Builds a currency specific storage tag and a sub storage tag.
        /// </summary>
        public string BuildCurrencyKey(string id, string subK)
        {
            // Adds a second separator, so id "gold" and sub key "amount" with prefix "crry" and
            // separator "." give "crry.gold.amount".
            return BuildCurrencyKey(id) + m_separator + subK;
        }

        /// <summary>
        /// Builds a product specific storage for and specific serialization.
        /// </summary>
        public string[] BuildProductKey(string id, Dictionary<string, string> serialization)
        {
            // Product counterpart of the currency array builder, using the same rule of skipping
            // empty keys.
            List<string> keys = new List<string>();
            
            foreach (KeyValuePair<string, string> pair in serialization)
            {
                if (pair.Key != string.Empty)
                {
                    keys.Add(BuildProductKey(id, pair.Key));
                }
            }
            
            return keys.ToArray();
        }

        /// <summary>
        /// Builds a product specific storage tag and a sub storage tag.
        /// </summary>
        public string BuildProductKey(string id, string subK)
        {
            // Same layout as the currency form, but with the product prefix.
            return BuildProductKey(id) + m_separator + subK;
        }

        /// <summary>
        /// Builds a product specific storage tag .
        /// </summary>
        public string BuildProductKey(string id)
        {
            return m_productPrefix + m_separator + id;
        }
        #endregion

        #region DELEAGTES
        //
        // Delegates.
        //
        public delegate void ReadDelegate(ParseStoreStorage storage, bool result);
        /// <summary>
        /// Both delegates receive this component and a flag; Read passes the parser's result and
        /// Save passes its saved flag.
        /// </summary>
        public delegate void SaveDelegate(ParseStoreStorage storage, bool result);
        #endregion
    }
}
