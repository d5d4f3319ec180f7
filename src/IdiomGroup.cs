/*
 * Builds one row of the idiom book. Init fetches the group at index from IdiomBookViewController,
 * shows its initials, and starts a grid whose items come from GetItemByIndex. Each item is an
 * Idiom prefab set up with that group's idiom at itemIndex.
 */
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IdiomGroup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI Initials;
    [SerializeField]private LoopGridView mGroupIdioms;
    private IdiomGroupFormat mGroup;
    public void Init(int index){
        InitGroupIdioms(index);
    }
    /// <summary>
    /// 初始化各组成语
    /// </summary>
    /// <param name="index"></param>
    private void InitGroupIdioms(int index){
        mGroup = IdiomBookViewController.Instance.GetIdiomGroup()[index];
        // mGroup is assigned before the grid starts, because GetItemByIndex reads it for every
        // item.
        mGroupIdioms.InitGridView(mGroup.idioms.Count, GetItemByIndex);
        Initials.text = mGroup.initials.ToString();
    }

    private LoopGridViewItem GetItemByIndex(LoopGridView gridView, int itemIndex, int row, int column){
        LoopGridViewItem item = gridView.NewListViewItem("Idiom");
        item.GetComponent<IdiomLabel>().Init(mGroup.idioms[itemIndex]);
        return item;
    }
}
