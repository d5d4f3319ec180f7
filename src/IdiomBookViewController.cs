/*
 * Groups the player's collected idioms by the pinyin initial of each idiom and orders the groups
 * from A to Z. InitController must run first: it creates the group list and builds the groups at
 * once, and GetIdiomGroup returns that same list.
 */
using UnityEngine;
using BrameTo;
using System;
using System.Collections.Generic;

public class IdiomGroupFormat
{
    public char initials;
    public List<string> idioms;
}

public class IdiomBookViewController : Singleton<IdiomBookViewController>
{
    private List<IdiomGroupFormat> Groups;

    public void InitController()
    {
        Groups = new List<IdiomGroupFormat>();
        SetIdiomGroup();
    }

    public int GetIdiomCount()
    {
        return UserDataController.Instance.BackpackData.UserIdiom.Count;
    }

    /// <summary>
    /// 对idiom按首字母分类，并按A~Z的次序排列
    /// </summary>
    public void SetIdiomGroup()
    {
        List<string> Idioms = UserDataController.Instance.BackpackData.UserIdiom;
        Groups.Clear();
        foreach (string idiom in Idioms)
        {
            char initials = ChineseConverter.Instance.GetInitialsByPinYin(idiom);
            // Find returns null when no group has this initial, and Contains(null) is then false,
            // so a new group is made.
            IdiomGroupFormat group = Groups.Find(g => g.initials == initials);
            if (Groups.Contains(group))
            {
                group.idioms.Add(idiom);
            }
            else
            {
                IdiomGroupFormat newGroup = new IdiomGroupFormat();
                newGroup.idioms = new List<string>();
                newGroup.initials = initials;
                newGroup.idioms.Add(idiom);
                this.Groups.Add(newGroup);
            }
        }

        //排序
        List<IdiomGroupFormat> tmp = new List<IdiomGroupFormat>();
        // Moves groups from A to Z into tmp in order and removes them from Groups. Any group whose
        // initial lies outside A–Z stays, in first-seen order, ahead of the sorted groups appended
        // below.
        for (char i = 'A'; i <= 'Z'; i++)
        {
            IdiomGroupFormat group = Groups.Find(g => g.initials == i);
            if (Groups.Contains(group))
            {
                tmp.Add(group);
                Groups.Remove(group);
            }
        }

        foreach (var g in tmp)
        {
            Groups.Add(g);
        }
    }

    public List<IdiomGroupFormat> GetIdiomGroup()
    {
        return Groups;
    }

    public string GetIdiomTranslationByIdiom(string idiom)
    {
        return "/////////";
    }

}
