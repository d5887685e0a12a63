using UnityEngine;
using System.Collections;
using AlbeTix.Store;
using System;
using System.Collections.Generic;
using AlbeTix.OpenIAB;

namespace AlbeTix.Store
{
	/// <summary>
	/// Core store, store the products and currencies
	/// </summary>
	public class Store : MonoBehaviour
	{

		#region Storage
		/// <summary>
		/// Both lists are null until Awake runs.
		/// </summary>
		List<Product> m_products;
		List<Currency> m_currencies;
		#endregion

		bool m_initialized = false;

		/// <summary>
		/// The player inventory.
		/// </summary>
		public virtual List<Product> products
		{
			get{return m_products;}
		}

		/// <summary>
		/// The player currencies.
		/// </summary>
		public virtual List<Currency> currencies
		{
			get{return m_currencies;}
		}
			
		/// <summary>
		/// Indicates whether this instance has been initialized.
		/// It becomes true in Awake.
		/// </summary>
		public virtual bool initialized
		{
			get{return m_initialized;}
		}

		protected virtual void Awake()
		{
			// The guard stops a second Awake call from replacing the lists and dropping products
			// that were already added.
			if (!m_initialized)
			{
				m_products = new List<Product>();
				m_currencies = new List<Currency> ();
				m_initialized = true;
			}
		}

		protected virtual void OnEnabled()
		{

		}

		protected virtual void OnDisabled()
		{

		}

		protected virtual void Start()
		{

		}

		protected virtual void OnDestroy()
		{

		}

		#region Added remove
		/// <summary>
		/// Add the specified currency.
		/// </summary>
		/// <param name="c">C.</param>
		public virtual bool AddCurrency(Currency c)
		{
			if (c == null)
				return false;
			// No duplicate check. If the same currency is added twice, FindCurrency returns the
			// first match.
			currencies.Add (c);
			return true;
		}

		/// <summary>
		/// Add the specified collection of currency.
		/// </summary>
		/// <param name="collection">Collection.</param>
		public virtual bool AddCurrency(IEnumerable<Currency> collection)
		{
			if (collection == null)
				return false;

			foreach (Currency c in collection)
			{
				// null entries are skipped quietly, and the result is true even if some entries
				// were skipped.
				AddCurrency (c);
			}
			return true;
		}

		/// <summary>
		/// Add the specified product.
		/// </summary>
		/// <param name="p">P.</param>
		public virtual bool AddProduct(Product p)
		{
			if (p == null)
				return false;
			products.Add (p);
			return true;
		}

		/// <summary>
		/// Add the specified collection of product.
		/// </summary>
		/// <param name="collection">Collection.</param>
		public virtual bool AddProduct(IEnumerable<Product> collection)
		{
			if (collection == null)
				return false;
			
			foreach (Product c in collection)
			{
				AddProduct (c);
			}
			return true;
		}

		/// <summary>
		/// Removes the product.
		/// </summary>
		/// <param name="p">P.</param>
		public virtual bool RemoveProduct(Product p)
		{
			if (p == null)
				return false;
			// List.Remove uses Product.Equals, so this removes the first product with the same id.
			return products.Remove (p);
		}
		#endregion

		#region Find
		/// <summary>
		/// Find the specified id.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public virtual Product FindProduct(string id)
		{
			foreach (Product t in m_products)
			{
				// An ordinal string comparison; the first product with a matching id wins.
				if(t.id == id)
				{
					return t;
				}
			}
			return null;
		}

		/// <summary>
		/// Find Product by IAP identifier
		/// </summary>
		/// <returns>The product by IAP identifier.</returns>
		/// <param name="iap">Iap.</param>
		public virtual Product FindProductByIAPId(string iap)
		{
			// A null or empty IAP id returns null without scanning. Every product scanned must
			// have an iapIdProvider.
			if(iap != null && iap.Length > 0)
			{
				foreach (Product t in m_products)
				{
					if(t.iapIdProvider.Contains(iap))
					{
						return t;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the product.
		/// </summary>
		/// <returns>The product.</returns>
		/// <param name="id">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public virtual T FindProduct<T>(string id)where T:Product
		{
			Product t = FindProduct (id);
			// null both when the id is not found and when the product is of another type.
			if (t is T)
				return (T)t;
			return null;
		}
			
		/// <summary>
		/// Give the specified currency and quantity.
		/// </summary>
		/// <param name="c">C.</param>
		/// <param name="quantity">Quantity.</param>
		public virtual bool Give(Currency c,float quantity)
		{
			if (c == null)
				return false; 
			// Unlike the product overload, zero is accepted here, and a negative quantity lowers
			// the stock.
			c.stock += quantity;
			return true;
		}

		public virtual bool Give(string id, float quantity)
		{
			// Products are searched before currencies, so a product sharing an id with a currency
			// receives the amount.
			Product p = this.FindProduct (id);
			if (p != null)
			{
				return this.Give (p, quantity);
			}
			Currency c = FindCurrency (id);
			if (c != null)
			{
				return this.Give (c, quantity);
			}
			return false;
		}

		/// <summary>
		/// Give the specified product and quantity.
		/// </summary>
		/// <param name="product">Product id.</param>
		/// <param name="quantity">Quantity.</param>
		public virtual bool Give(Product product,float quantity)
		{
			if (product == null)
				return false; 
			// Zero is rejected so callers get false; a negative quantity passes and lowers the
			// stock.
			if (quantity == 0)
				return false; 
			product.stock += quantity;
			return true;
		}

		/// <summary>
		/// Take the specified product and quantity.
		/// </summary>
		/// <param name="product">Product.</param>
		/// <param name="quantity">Quantity.</param>
		public virtual bool Take(Product product,float quantity)
		{
			if (product == null)
				return false; 
			if (quantity == 0)
				return false; 
			// With stock 3, taking 5 fails and changes nothing; taking 3 leaves 0.
			if (product.stock < quantity)
				return false; 
			
			product.stock -= quantity;

			// Keeps a product equipped only while it has positive stock.
			if (product.stock <= 0 && product.equipped)
			{
				Unequip (product);
			}
			return true;
		}

		/// <summary>
		/// Take the specified currency and quantity.
		/// </summary>
		/// <param name="exchange">Currency.</param>
		/// <param name="quantity">Quantity.</param>
		public virtual bool Take(Currency exchange, float quantity)
		{
			if (exchange == null)
				return false;
			// Stock equal to quantity is enough, which leaves exactly 0.
			if(Enough(exchange, quantity))
			{
				exchange.stock -= quantity;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Enough the specified exchange and quantity.
		/// </summary>
		/// <param name="exchange">Exchange.</param>
		/// <param name="quantity">Quantity.</param>
		public virtual bool Enough(Currency exchange, float quantity)
		{
			if (exchange == null)
				return false;
			if(exchange.stock < quantity)
				return false;
			return true;
		}

		public virtual bool IsEquipped(Product t)
		{
			if (t == null)
				return false;
			// The equipped flag can be true while stock is 0, for example after ResetStore, so
			// stock is checked first.
			if(t.stock <= 0)
				return false;
			return t.equipped;
		}

		/// <summary>
		/// Equip the specified storeitem.
		/// </summary>
		/// <param name="t">T.</param>
		public virtual bool Equip(Product t)
		{
			if (t == null)
				return false;
			if(t.stock <= 0)
				return false;
			t.equipped = true;
			return true;	
		}
			
		/// <summary>
		/// Realeases the equip.
		/// </summary>
		/// <param name="t">T.</param>
		public virtual bool Unequip(Product t)
		{
			if (t == null)
				return false;
			// Returns false when already unequipped, so callers can tell whether anything changed.
			if(t.equipped == false)
				return false;
			t.equipped = false;
			return true;
		}

		#endregion

		#region Search
		/// <summary>
		/// Finds the currency by the specified id.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public virtual Currency FindCurrency(string id)
		{
			foreach (Currency t in this.m_currencies)
			{
				if(t.id == id)
				{
					return t;
				}
			}
			return null;
		}
		#endregion

	}
}
