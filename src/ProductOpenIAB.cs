using System;
using AlbeTix.Store;

/// <summary>
/// A product sold with real money through OpenIAB
/// </summary>
[Serializable]
public class ProductOpenIAB : Product
{
	[NonSerialized]
	OnePF.SkuDetails m_details;

	public ProductOpenIAB(string id, IAPIdProvider iaps, string name, string description, float quantity)
		: base(id, iaps, name, description, quantity)
	{
	}

	/// <summary>
	/// Gets or sets the billing details (price text) queried from the billing service; null until loaded.
	/// </summary>
	public OnePF.SkuDetails details
	{
		get{return m_details;}
		set{m_details = value;}
	}
}
