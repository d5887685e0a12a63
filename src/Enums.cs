// The game's enums, in one file.

public enum eGameState { menu, tutorial, play, gameover }

public enum eScene { mainmenu, store, gameover }

// Numbered from 1: PrefabsList.getPlayer reads _players[(int)type - 1]. character5 is the Facebook one.
public enum eCharacterType { character1 = 1, character2, character3, character4, character5, character6, character7, character8, character9 }

public enum eSkinType { skin0, skin1, skin2 }

// The 28 boards, 0 to 27; max means "no board".
public enum eBoardType
{
	board0, board1, board2, board3, board4, board5, board6, board7, board8, board9,
	board10, board11, board12, board13, board14, board15, board16, board17, board18, board19,
	board20, board21, board22, board23, board24, board25, board26, board27,
	max
}

public enum ePowerUpType { coin, magnet, shoes, jetpack, scoremultiplier, board }

public enum eSurpriseType
{
	coins1, coins2, coins3, coins4, coins5,
	boards1, boards2, boards3, boards4, boards5,
	keys1, keys2, keys3, keys4, keys5
}

public enum eTutorialState { jump, crouch, turnleft, turnright, dobletap, ready, finish }

public enum eDailyGift { coin, ruby, surprise, board, character, skin }

public enum ePlayerLikeState { none, like, dislike }

// The names are the player's animation clips (PlayerController.setAnimate plays state.ToString()).
public enum eCharacterState { Idle, JetPackJumping, LoseGame, Reward }
