/*
 * Picks and grants random surprises and daily login gifts against the MyStore store. CalcSurprise
 * rolls a weighted surprise type, and giveSurprise credits its amount. getDailyGift maps the daily
 * reward id to a gift, drawing a random surprise, an unowned board or an unowned character or skin
 * where the day calls for one, and giveDailyGift credits it. Both grant methods finish by saving
 * the store.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SurpriseManager 
{
    public eSurpriseType CalcSurprise()
    {
        eSurpriseType JackPot = eSurpriseType.coins1;
        // The integer overload of Range excludes its upper bound, so rand runs from 0 to 98.
        int rand = UnityEngine.Random.Range(0, 99);

        // Bands: 0–19 coins1, 20–39 boards1 and 40–59 keys1 (20 values each). Tier 2 takes 60–80
        // and 90–98, and tier 3 takes 81–89. For example, rand 92 gives boards2.
        if (rand < 20)
            JackPot = eSurpriseType.coins1;
        else if (rand < 40)
            JackPot = eSurpriseType.boards1;
        else if (rand < 60)
            JackPot = eSurpriseType.keys1;
        else if (rand < 67)
            JackPot = eSurpriseType.coins2;
        else if (rand < 74)
            JackPot = eSurpriseType.boards2;
        else if (rand < 81)
            JackPot = eSurpriseType.keys2;
        else if (rand < 84)
            JackPot = eSurpriseType.coins3;
        else if (rand < 87)
            JackPot = eSurpriseType.boards3;
        else if (rand < 90)
            JackPot = eSurpriseType.keys3;
        else if (rand < 92)
            JackPot = eSurpriseType.coins2;
        else if (rand < 94)
            JackPot = eSurpriseType.boards2;
        else if (rand < 96)
            JackPot = eSurpriseType.keys2;
        else if (rand < 97)
            JackPot = eSurpriseType.coins2;
        else if (rand < 98)
            JackPot = eSurpriseType.boards2;
        else if (rand < 99)
            JackPot = eSurpriseType.keys2;

        return JackPot;
    }

    public void giveSurprise(SurpriseController pSurprise)
    {
        // All tiers of one kind grant the same way; the amount comes from pSurprise.Cantidad, not
        // from the tier.
        switch (pSurprise.SurpriseType)
        {
            case eSurpriseType.coins1:
            case eSurpriseType.coins2:
            case eSurpriseType.coins3:
            case eSurpriseType.coins4:
            case eSurpriseType.coins5:
                MyStore.Instance.Give(MyStore.Instance.FindCoin(),pSurprise.Cantidad);
                break;
            case eSurpriseType.boards1:
            case eSurpriseType.boards2:
            case eSurpriseType.boards3:
            case eSurpriseType.boards4:
            case eSurpriseType.boards5:
                MyStore.Instance.Give(MyStore.Instance.FindProduct("boards"), pSurprise.Cantidad);
                break;
            // Keys are credited by raising the stock of the "keys" product directly rather than
            // through Give.
            case eSurpriseType.keys1:
                MyStore.Instance.FindProduct("keys").stock += pSurprise.Cantidad;
                break;
            case eSurpriseType.keys2:
                MyStore.Instance.FindProduct("keys").stock += pSurprise.Cantidad;
                break;
            case eSurpriseType.keys3:
                MyStore.Instance.FindProduct("keys").stock += pSurprise.Cantidad;
                break;
            case eSurpriseType.keys4:
                MyStore.Instance.FindProduct("keys").stock += pSurprise.Cantidad;
                break;
            case eSurpriseType.keys5:
                MyStore.Instance.FindProduct("keys").stock += pSurprise.Cantidad;
                break;
        }
        MyStore.Instance.Save();
    }

    public int getDayNumber()
    {
        int lastDay = 0;
        string rewardId = BxAds.GetInstance().GetDailyRewardId();

        // "dia1" to "dia5" map to 1 to 5; any other id gives 0.
        switch (rewardId)
        {
            case "dia1":
                lastDay = 1;
                break;
            case "dia2":
                lastDay = 2;
                break;
            case "dia3":
                lastDay = 3;
                break;
            case "dia4":
                lastDay = 4;
                break;
            case "dia5":
                lastDay = 5;
                break;
        }
        
        return lastDay;
    }

    /// <summary>
    /// Takes the current reward id from the ad service; getDailyGift(string) applies the same
    /// mapping to a given id. An unknown id returns a gift with default fields.
    /// </summary>
    public sDailyGift getDailyGift()
    {
        sDailyGift gift = new sDailyGift();
        string rewardId = BxAds.GetInstance().GetDailyRewardId();

        switch (rewardId)
        {
            case "dia1":
                gift.Gift = eDailyGift.coin;
                gift.Quantity = 2500;
                break;
            case "dia2":
                gift.Gift = eDailyGift.ruby;
                gift.Quantity = 5;
                break;
            case "dia3":
                gift = CalcDailyGiftSurprise();
                break;
            case "dia4":
                gift.Gift = eDailyGift.board;
                gift.Board = CalcDailyGiftBoard();
                // eBoardType.max means every board is owned, so the day-4 gift falls back to a
                // random surprise.
                if (gift.Board != eBoardType.max)
                    gift.Quantity = 1;
                else
                    gift = CalcDailyGiftSurprise();
                break;
            case "dia5":
                gift = CalcDailyGiftCharacter();
                break;
        }

        return gift;
    }

    public sDailyGift getDailyGift(string id)
    {
        sDailyGift gift = new sDailyGift();

        switch (id)
        {
            case "dia1":
                gift.Gift = eDailyGift.coin;
                gift.Quantity = 2500;
                break;
            case "dia2":
                gift.Gift = eDailyGift.ruby;
                gift.Quantity = 5;
                break;
            case "dia3":
                gift = CalcDailyGiftSurprise();
                break;
            case "dia4":
                gift.Gift = eDailyGift.board;
                gift.Board = CalcDailyGiftBoard();
                if (gift.Board != eBoardType.max)
                    gift.Quantity = 1;
                else
                    gift = CalcDailyGiftSurprise();
                break;
            case "dia5":
                gift = CalcDailyGiftCharacter();
                break;
        }

        return gift;
    }

    private sDailyGift CalcDailyGiftSurprise()
    {
        sDailyGift gift = new sDailyGift();
        gift.Gift = eDailyGift.surprise;
        // Range(0, 3) returns 0, 1 or 2 with equal chance, giving 50000 coins, 10 rubies or 10
        // boards. Gift is set to surprise and the kind is kept in Surprise.
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                gift.Surprise = eDailyGift.coin;
                gift.Quantity = 50000;
                break;
            case 1:
                gift.Surprise = eDailyGift.ruby;
                gift.Quantity = 10;
                break;
            case 2:
                gift.Surprise = eDailyGift.board;
                gift.Quantity = 10;
                break;
        }
        return gift;
    }

    private eBoardType CalcDailyGiftBoard()
    {
        List<eBoardType> boards = new List<eBoardType>();
        ProductBoard tempP;

        // Assumes board values run from 0 up to max without gaps; a board counts as unowned when
        // its product stock is 0.
        for (int board = 0; board < (int)eBoardType.max; board++)
        {
            tempP = MyStore.Instance.FindProductBoard((eBoardType)board);
            if (tempP.stock == 0)
                boards.Add(tempP.BoardType);
        }
        if (boards.Count > 0)
            return boards[UnityEngine.Random.Range(0, boards.Count)];
        else
            return eBoardType.max;
    }

    private sDailyGift CalcDailyGiftCharacter()
    {
        List<sGiftCharacter> gifts = new List<sGiftCharacter>();
        ProductCharacter tempP;
        ProductCharacterSkin tempPcs;
        // Character values start at 1, so value c matches players[c - 1]; value 5 is skipped.
        GameObject[] players = Game.Instance.getPrefabsList().getPlayers();

        // comprobamos los personajes
        for (int character = 1; character < players.Length + 1; character++)
        {
            //player5 no comprobamos no tiene skins
            if (character != 5)
            {
                tempP = MyStore.Instance.FindProductCharacter((eCharacterType)character);
                // An unowned character is itself a candidate, with skin0 and characterBuyed false.
                if (tempP.stock == 0)
                {
                    gifts.Add(new sGiftCharacter((eCharacterType)character, eSkinType.skin0, false));
                }
                else
                {
                    int count = 0;
                    // For an owned character, at most skins 1 and 2 are checked. With five
                    // OrderSkin entries count is 3, giving skins 1 and 2; with two entries only
                    // skin 1 is checked. Skin 0 is never offered.
                    if (players[character - 1].GetComponent<PlayerController>().OrderSkin.Length > 3)
                        count = 3;
                    else
                        count = players[character - 1].GetComponent<PlayerController>().OrderSkin.Length;

                    for (int skin = 1; skin < count; skin++)
                    {
                        tempPcs = MyStore.Instance.FindProductCharacterSkin((eCharacterType)character, (eSkinType)skin);
                        if (tempPcs.stock == 0)
                        {
                            gifts.Add(new sGiftCharacter((eCharacterType)character, (eSkinType)skin, true));
                        }
                    }
                }
            }
        }

        sDailyGift dailyGift;
        // A random candidate becomes a character gift, or a skin gift when the character is
        // already owned. With no candidates, the result is a random surprise.
        if (gifts.Count > 0)
        {
            dailyGift = new sDailyGift();
            sGiftCharacter chosenGift = gifts[UnityEngine.Random.Range(0, gifts.Count)];
            dailyGift.Character = chosenGift.character;
            if (!chosenGift.characterBuyed)
            {
                dailyGift.Gift = eDailyGift.character;
            }
            else
            {
                dailyGift.Gift = eDailyGift.skin;
                dailyGift.Skin = chosenGift.skin;
            }
        }
        else
            dailyGift = CalcDailyGiftSurprise();

        return dailyGift;
    }

    public void giveDailyGift(sDailyGift gift)
    {
        // Rubies are stored as the stock of the "keys" product.
        switch (gift.Gift)
        {
            case eDailyGift.coin:
                MyStore.Instance.FindCoin().stock += gift.Quantity;
                break;
            case eDailyGift.ruby:
                MyStore.Instance.FindProduct("keys").stock += gift.Quantity;
                break;
            case eDailyGift.surprise:
                if (gift.Surprise == eDailyGift.coin)
                    MyStore.Instance.FindCoin().stock += gift.Quantity;
                else if (gift.Surprise == eDailyGift.ruby)
                    MyStore.Instance.FindProduct("keys").stock += gift.Quantity;
                else if (gift.Surprise == eDailyGift.board)
                    MyStore.Instance.FindProduct("boards").stock += gift.Quantity;
                break;
            case eDailyGift.board:
                // Board, character and skin gifts set stock to 1, marking the item owned rather
                // than adding to a count.
                MyStore.Instance.FindProductBoard(gift.Board).stock = 1;
                break;
            case eDailyGift.character:
                MyStore.Instance.FindProductCharacter(gift.Character).stock = 1;
                break;
            case eDailyGift.skin:
                MyStore.Instance.FindProductCharacterSkin(gift.Character, gift.Skin).stock = 1;
                break;
        }

        MyStore.Instance.Save();
    }

    /// <summary>
    /// Candidate for the day-5 gift; characterBuyed true means the skin, not the character, is
    /// offered.
    /// </summary>
    struct sGiftCharacter
    {
        public bool characterBuyed;
        public eCharacterType character;
        public eSkinType skin;
        public sGiftCharacter(eCharacterType pCharacter, eSkinType pSkin, bool pCharacterBuyed)
        {
            character = pCharacter;
            skin = pSkin;
            characterBuyed = pCharacterBuyed;
        }
    }

}
