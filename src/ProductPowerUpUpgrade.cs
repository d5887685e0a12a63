using UnityEngine;
using System;
using AlbeTix.Store;

/// <summary>
/// The upgrade of a power-up; its stock is the level bought, up to five levels
/// </summary>
[Serializable]
public class ProductPowerUpUpgrade : Product
{
	[SerializeField]
	ePowerUpType m_powerUpType;

	[SerializeField]
	float[] m_price;

	public ProductPowerUpUpgrade(ePowerUpType powerUpType, float[] price)
		: base(powerUpType.ToString(), new IAPIdProvider(), powerUpType.ToString(), string.Empty, 0)
	{
		this.m_powerUpType = powerUpType;
		this.m_price = price;
	}

	/// <summary>
	/// Gets or sets the power-up type.
	/// </summary>
	public ePowerUpType PowerUpType
	{
		get{return m_powerUpType;}
		set{m_powerUpType = value;}
	}

	/// <summary>
	/// Gets or sets the price in coins of each level, indexed by the level already bought (five levels).
	/// </summary>
	public float[] Price
	{
		get{return m_price;}
		set{m_price = value;}
	}
}
