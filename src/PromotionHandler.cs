/*
 * Tracks which promoted boards and characters have already been shown, so each promotion is
 * offered only once. The promoted lists come from the inspector. On Start, the shown items saved
 * in PlayerPrefs are moved out of them into the shown lists; BoardShowed or CharacterShowed then
 * move one more item and save the whole shown list again. The query methods read only the
 * remaining promoted lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PromotionHandler : MonoBehaviour
{
    [SerializeField]
    private List<eBoardType> m_promotedBoards;
    /// <summary>
    /// Filled by loadBoards in Start and null before it, so BoardShowed needs Start to have run
    /// first.
    /// </summary>
    private List<eBoardType> m_showedBoards;
    [SerializeField]
    private List<eCharacterType> m_promotedCharacters;
    private List<eCharacterType> m_showedCharacters;

    // Use this for initialization
    void Start()
    {
        loadCharacters();
        loadBoards();
    }



    public void saveBoards()
    {
        PlayerPrefs.SetString("OfferBoards", string.Empty);
        String boards = string.Empty;

        foreach (eBoardType board in m_showedBoards)
        {
            // Values are stored as enum integers joined by '/'. For example, shown boards 2 and 5
            // build "2/5/".
            boards += (int)board + "/";
        }
        // Drops the trailing slash, turning "2/5/" into "2/5".
        boards = boards.Substring(0, boards.Length - 1);

        PlayerPrefs.SetString("OfferBoards", boards);
    }

    public void saveCharacters()
    {
        PlayerPrefs.SetString("OfferCharacters", string.Empty);
        String characters = string.Empty;
        foreach (eCharacterType character in m_showedCharacters)
        {
            characters += (int)character + "/";
        }
        characters = characters.Substring(0, characters.Length - 1);

        PlayerPrefs.SetString("OfferCharacters", characters);
    }

    private void loadCharacters()
    {
        if (m_showedCharacters == null)
            m_showedCharacters = new List<eCharacterType>();
        String characters = PlayerPrefs.GetString("OfferCharacters");
        // Splitting an empty string yields one empty entry, so the chars[0] check skips parsing
        // when nothing has been saved yet.
        String[] chars = characters.Split(new[] { '/' });
        if (chars[0] != string.Empty)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                // int.Parse throws FormatException on a non-numeric entry.
                eCharacterType c = (eCharacterType)int.Parse(chars[i]);
                // Only values still in the promoted list are moved. A saved value that is no
                // longer promoted, or a duplicate, is left out of the shown list and so out of the
                // next save.
                if (m_promotedCharacters.Remove(c))
                {
                    m_showedCharacters.Add(c);
                }
            }
        }
    }

    private void loadBoards()
    {
        if (m_showedBoards == null)
            m_showedBoards = new List<eBoardType>();
        String boards = PlayerPrefs.GetString("OfferBoards");
        String[] brds = boards.Split(new[] { '/' });
        if (brds[0] != string.Empty)
        {

            for (int i = 0; i < brds.Length; i++)
            {
                eBoardType b = (eBoardType)int.Parse(brds[i]);
                if (m_promotedBoards.Remove(b))
                {
                    m_showedBoards.Add(b);
                }
            }
        }
    }

    public void BoardShowed(eBoardType board)
    {
        // Remove returns false for a board that is not promoted or was already shown, and then
        // nothing is saved.
        if (m_promotedBoards.Remove(board))
        {
            m_showedBoards.Add(board);
            saveBoards();
        }
    }

    public void CharacterShowed(eCharacterType character)
    {
        if (m_promotedCharacters.Remove(character))
        {
            m_showedCharacters.Add(character);
            saveCharacters();
        }
    }

    /// <summary>
    /// Same result as Contains: true while the board is still promoted, that is, not yet shown.
    /// </summary>
    public bool isShowBoard(eBoardType board)
    {
        foreach (eBoardType b in m_promotedBoards)
        {
            if (b == board)
                return true;
        }
        return false;
    }

    public bool isShowCharacter(eCharacterType character)
    {
        foreach (eCharacterType c in m_promotedCharacters)
        {
            if (c == character)
                return true;
        }
        return false;
    }

    public bool existsOfferBoard()
    {
        return m_promotedBoards.Count > 0;
    }

    public bool existsOfferCharacter()
    {
        return m_promotedCharacters.Count > 0;
    }

    /// <summary>
    /// Precondition: existsOfferCharacter must be true, because index 0 of an empty list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public eCharacterType firstCharacterPromotion()
    {
        return m_promotedCharacters[0];
    }
}
