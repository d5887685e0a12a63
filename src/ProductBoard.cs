using UnityEngine;
using System;
using AlbeTix.Store;

/// <summary>
/// A board sold for coins
/// </summary>
[Serializable]
public class ProductBoard : Product
{
	[SerializeField]
	eBoardType m_boardType;

	[SerializeField]
	float m_price;

	public ProductBoard(eBoardType boardType, float price)
		: base(boardType.ToString(), new IAPIdProvider(), boardType.ToString(), string.Empty, 0)
	{
		this.m_boardType = boardType;
		this.m_price = price;
	}

	/// <summary>
	/// Gets or sets the board type.
	/// </summary>
	public eBoardType BoardType
	{
		get{return m_boardType;}
		set{m_boardType = value;}
	}

	/// <summary>
	/// Gets or sets the price in coins.
	/// </summary>
	public float Price
	{
		get{return m_price;}
		set{m_price = value;}
	}
}
