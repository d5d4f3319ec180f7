/*
 * Keeps the rewards offered by the reward item view as a name-to-count map and credits them to the
 * player's backpack. InitController must run first, because it creates the map that every other
 * method reads; it then resets the map to a single Coin entry of 20. The index-based getters turn
 * an index into a name through the map's enumeration order, then look up the count or sprite by
 * that name. ReceiveAllItem adds each count to the matching backpack field.
 */
using I2.Loc;
using MoreMountains.NiceVibrations;
using BrameTo;
using BrameToUtil;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemViewController : Singleton<RewardItemViewController>
{
    Dictionary<string, int> Items;
    public int GetItemCount()
    {
        return Items.Count;
    }
    public void InitController()
    {
        Items = new Dictionary<string, int>();
        SetRewardItem();
    }
    public void SetRewardItem()
    {
        Items.Clear();
        Items[ItemName.Coin] = 20;
    }
    public Sprite GetItemSpriteByName(string name)
    {
        switch (name)
        {
            case ItemName.Coin:
                return Resources.Load("Images/View/HomeView/coin_icon", typeof(Sprite)) as Sprite;

            case ItemName.Energy:
                return Resources.Load("Images/view/HomeView/energy_icon", typeof(Sprite)) as Sprite;
            default:
                return null;
        }
    }

    public Sprite GetItemSpriteByIndex(int index)
    {
        return GetItemSpriteByName(GetItemNameByIndex(index));
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name that is not in the map, such as Energy while only
    /// Coin is set.
    /// </summary>
    public int GetItemCountByName(string name)
    {
        return Items[name];
    }
    public int GetItemCountByIndex(int index)
    {
        return GetItemCountByName(GetItemNameByIndex(index));
    }

    public string GetItemNameByIndex(int index)
    {
        return Items.ElementAt(index).Key;
    }

    public void CloseView()
    {
        BrameToUtil.ViewController.CloseView(ViewName.REWARD_ITEM_VIEW, null);
    }

    public void ReceiveAllItem()
    {
        foreach (var itemPair in Items)
        {
            string name = itemPair.Key;
            int count = itemPair.Value;
            // A name other than Coin or Energy changes no backpack field but still triggers a
            // save.
            if (name == ItemName.Coin)
                Singleton<UserDataController>.Instance.BackpackData.UserCoin += count;
            else if (name == ItemName.Energy)
                Singleton<UserDataController>.Instance.BackpackData.UserEnergy += count;
            Singleton<UserDataController>.Instance.Save();
        }
    }
}

public class ItemName
{
    /// <summary>
    /// 金币
    /// </summary>
    public const string Coin = "Coin";
    /// <summary>
    /// 体力
    /// </summary>
    public const string Energy = "Energy";
};
