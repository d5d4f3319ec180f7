/*
 * Keeps the player's settings, level, backpack and daily data in one shared instance;
 * InitController initializes each part, and Save writes each part, then flushes everything to file
 * through EasyDataHelper.
 */
using BrameTo;
using BrameToUtil;
using UnityEngine;
   
public class UserDataController : Singleton<UserDataController>
{
   
   public UserSettingData SettingData = new UserSettingData();
   public UserlevelData LevelData = new UserlevelData();   
   public UserBackpackData BackpackData = new UserBackpackData();
   public UserDailyData UserDailyData = new UserDailyData();
   
   public void InitController()
   {
      SettingData.InitData();
      LevelData.InitData();
      BackpackData.InitData();
      UserDailyData.InitData();
   }

   //在需要保存的地方自行调用一次保存
   public void Save()
   {
      SettingData.Save();
      LevelData.Save();
      BackpackData.Save();
      UserDailyData.Save();
      Singleton<EasyDataHelper>.Instance.SaveAllToFile();
   }
   
}
