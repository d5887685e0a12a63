using UnityEngine;
using System;
using AlbeTix.Store;

/// <summary>
/// A playable character sold for coins
/// </summary>
[Serializable]
public class ProductCharacter : Product
{
	[SerializeField]
	eCharacterType m_characterType;

	[SerializeField]
	float m_price;

	public ProductCharacter(eCharacterType characterType, float price)
		: base(characterType.ToString(), new IAPIdProvider(), characterType.ToString(), string.Empty, 0)
	{
		this.m_characterType = characterType;
		this.m_price = price;
	}

	/// <summary>
	/// Gets or sets the character type.
	/// </summary>
	public eCharacterType CharacterType
	{
		get{return m_characterType;}
		set{m_characterType = value;}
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
