using UnityEngine;
using System;
using AlbeTix.Store;

/// <summary>
/// A skin of a character sold for coins
/// </summary>
[Serializable]
public class ProductCharacterSkin : Product
{
	[SerializeField]
	eCharacterType m_characterType;

	[SerializeField]
	eSkinType m_skinType;

	[SerializeField]
	float m_price;

	public ProductCharacterSkin(eCharacterType characterType, eSkinType skinType, float price)
		: base(characterType.ToString() + skinType.ToString(), new IAPIdProvider(), characterType.ToString() + skinType.ToString(), string.Empty, 0)
	{
		this.m_characterType = characterType;
		this.m_skinType = skinType;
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
	/// Gets or sets the skin type.
	/// </summary>
	public eSkinType SkinType
	{
		get{return m_skinType;}
		set{m_skinType = value;}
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
