// A daily gift: what it is, how much, and which board, surprise, character or skin.
public struct sDailyGift
{
	public eDailyGift Gift;
	public int Quantity;
	public eBoardType Board;
	public eDailyGift Surprise;
	public eCharacterType Character;
	public eSkinType Skin;
}
