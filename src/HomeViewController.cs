/*
 * Gives the home screen the player's energy, energy cap and coins from the backpack data, and
 * loads the level data for the stored current level.
 */
using UnityEngine;
using BrameTo;

public class HomeViewController : Singleton<HomeViewController>
{
    public int GetUserEnergy()
    {
        return UserDataController.Instance.BackpackData.UserEnergy;
    }

    public int GetMaxEnergy()
    {
        return UserDataController.Instance.BackpackData.UserMaxEnergy;
    }

    public int GetUserCoin()
    {
        return UserDataController.Instance.BackpackData.UserCoin;
    }

    public void LoadCurrentLevelData()
    {
        int currentLevel = UserDataController.Instance.LevelData.UserCurrentLevel;
        LevelController.Instance.LoadGameData(currentLevel);
    }
}
