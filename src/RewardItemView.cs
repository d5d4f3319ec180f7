/*
 * Shows the reward item list and a receive button that claims everything at once. The item count
 * and each row's contents come from the RewardItemViewController singleton.
 */
using DG.Tweening;
using BrameTo;
using BrameToUtil;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemView : MonoBehaviour
{
    [SerializeField] private Button mReceiveButton;
    [SerializeField] private LoopListView2 ListView;

    private void Start()
    {
        InitButton();
        InitItemList();
    }

    private void InitButton()
    {
        // On click, the items are received before the view is closed, and then the coin-fly effect
        // starts on the finish-level view.
        mReceiveButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<RewardItemViewController>.Instance.ReceiveAllItem();
            Singleton<RewardItemViewController>.Instance.CloseView();
            Singleton<FinishLevelViewController>.Instance.ShowCoinFly();
        });
    }

    private void InitItemList()
    {
        // The list is sized once at Start from GetItemCount, and GetItemByIndex builds each row
        // from the "RewardItem" prefab with its index.
        ListView.InitListView(Singleton<RewardItemViewController>.Instance.GetItemCount(), GetItemByIndex);
    }

    private LoopListViewItem2 GetItemByIndex(LoopListView2 listView, int index)
    {
        LoopListViewItem2 item = ListView.NewListViewItem("RewardItem");
        item.GetComponent<RewardItem>().Init(index);
        return item;
    }

    private void Update()
    {
    }
}
