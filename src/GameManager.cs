using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's save: coins, the character in use and which characters are unlocked, read from
/// PlayerPrefs on Awake and written back by SaveData.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public static string mCurrentCharId = "001";
    public static int Coin = 0;

    // Unlock flag for each character of the panel's list, by id.
    public Dictionary<string, bool> characterData = new Dictionary<string, bool>();
    public string newCharId;
    public MenuPanel menuPanel;
    public CharacterPanel characterPanel;

    void Awake()
    {
        Instance = this;
        Coin = PlayerPrefs.GetInt("Coin", 0);
        mCurrentCharId = PlayerPrefs.GetString("CurrentCharId", "001");
        // At the first start only the character in use is unlocked.
        foreach (Character c in characterPanel.playerPrefabs)
            characterData[c.id] = PlayerPrefs.GetInt("Character" + c.id, c.id.Equals(mCurrentCharId) ? 1 : 0) == 1;
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt("Coin", Coin);
        PlayerPrefs.SetString("CurrentCharId", mCurrentCharId);
        foreach (KeyValuePair<string, bool> c in characterData)
            PlayerPrefs.SetInt("Character" + c.Key, c.Value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public int GetUnlockCharacterNum()
    {
        return characterData.Values.Count(unlocked => unlocked);
    }

    // Saved at once: a store purchase or restore reaches only this.
    public void UnLockCharacterById(string id)
    {
        characterData[id] = true;
        SaveData();
    }

    public void UpdateCoin(int n)
    {
        Coin += n;
    }

    // A new game with the chosen character: back to the menu.
    public void GameReset()
    {
        characterPanel.Hide();
        menuPanel.Show();
    }
}
