using UnityEngine;
using System;

namespace AlbeTix.Store
{
    //
    // Object that provides ids from different platforms.
    //
    [Serializable]
    public class IAPIdProvider
    {
        //
        // IAPIDPROVIDER MEMBERS
        //

        #region MEMBERS
        // Members (serializable).
        [SerializeField] string m_googlePlay;
        [SerializeField] string m_itunes;
        [SerializeField] string m_amazon;
        [SerializeField] string m_samsung;
        [SerializeField] string m_yandex;
        /// <summary>
        /// Only these six fields are serialized. m_all is private without SerializeField, so after
        /// Unity deserializes the object it is null until UpdateAll runs.
        /// </summary>
        [SerializeField] string m_nokia;
        
        // Members (private).
        string[] m_all;
        #endregion

        //
        // IAPIDPROVIDER INTERFACE
        //

        #region INTERFACE
        //
        // Constructors.
        //
        public IAPIdProvider(string gplay, string itunes, string amazon, string samsung, string yandex, string nokia)
        {
            Set(gplay, itunes, amazon, samsung, yandex, nokia);
        }
        /// <summary>
        /// This leaves m_all null, so 'all' returns null until Set, AnyValidId or Contains is
        /// called.
        /// </summary>
        public IAPIdProvider()
        {

        }

        //
        // IAPIDPROVIDER PROPERTIES
        //

        #region PROPERTIES
        /// <summary>Gets or sets the id for Play."</summary>
        public string googlePlay
        {
            get { return m_googlePlay; }
            set { m_googlePlay = value; }
        }
        
        /// <summary>Gets or sets the id for iTunes.</summary>
        public string itunes
        {
            get { return m_itunes; }
            set { m_itunes = value; }
        }

        /// <summary>Gets or sets the id for Amazon.</summary>
        public string amazon
        {
            get { return m_amazon; }
            set { m_amazon = value; }
        }

        /// <summary>Gets or sets the id for Samsung.</summary>
        public string samsung
        {
            get { return m_samsung; }
            set { m_samsung = value; }
        }

        /// <summary>Gets or sets the id for Yandex.</summary>
        public string yandex
        {
            get { return m_yandex; }
            set { m_yandex = value; }
        }

        /// <summary>Gets or sets the id for Nokia.</summary>
        public string nokia
        {
            get { return m_nokia; }
            set { m_nokia = value; }
        }

        /// <summary>Gets all platform ids dynamically.</summary>
        public string[] all
        {
            // Returns the internal array itself. It does not reflect property changes made after
            // the last UpdateAll, and it is null if UpdateAll never ran.
            get { return m_all; }
        }
        #endregion

        //
        // IAPIDPROVIDER METHODS
        //

        #region METHODS
        /// <summary>Sets the ids.</summary>
        public void Set(string gplay, string itunes, string amazon, string samsung, string yandex, string nokia)
        {
            googlePlay = gplay;
            this.itunes = itunes;
            this.amazon = amazon;
            this.samsung = samsung;
            this.yandex = yandex;
            this.nokia = nokia;

            UpdateAll();
        }
        
        public bool AnyValidId()
        {
            // The property setters do not refresh m_all, so it is rebuilt here before checking.
            UpdateAll();

            foreach (string id in all)
            {
                // Null and empty ids do not count as valid.
                if (id != null && id.Length > 0) return true;
            }
            
            return false;
        }

        /// <summary>Whether the provider contains the iap id speicfied or not.</summary>
        public bool Contains(string iap)
        {
            UpdateAll();

            foreach (string id in all)
            {
                // The match is exact and case-sensitive, and null ids are skipped, so a null 'iap'
                // never matches.
                if (id != null && id.Equals(iap)) return true;
            }
            
            return false;
        }

        private void UpdateAll()
        {
            // The array order is fixed: 0 googlePlay, 1 itunes, 2 amazon, 3 samsung, 4 yandex, 5
            // nokia.
            if (m_all == null) m_all = new string[6];

            m_all[0] = googlePlay;
            m_all[1] = itunes;
            m_all[2] = amazon;
            m_all[3] = samsung;
            m_all[4] = yandex;
            m_all[5] = nokia;
        }
        #endregion        
        #endregion
    }
}
