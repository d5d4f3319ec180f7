/*
 * Sets up the idiom collection screen with a close button, a list with one IdiomGroup row per
 * group from IdiomBookViewController, an empty-state label and a collected-count label. The list
 * view calls LoopListItem for each index it shows.
 */
using System;
using System.Text;
using BrameTo;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IdiomBookView : MonoBehaviour
{
    [SerializeField]private Button mCloseButton;
    [SerializeField]private LoopListView2 mGroupListView;
    [SerializeField]private TextMeshProUGUI mIdiomCount;
    private TextMeshProUGUI mEmptyText;
    // Start is called before the first frame update
    void Start(){
        InitButton();
        InitIdiomContent();
        InitIdiomEmptyText();
        InitIdiomCount();
    }

    /// <summary>
    /// 初始化成语数量文本
    /// </summary>
    private void InitIdiomCount(){
        StringBuilder stringBuilder = new StringBuilder();
        // Appends a fixed total after the controller's count; for example, 35 becomes "35/20000".
        stringBuilder.Append(IdiomBookViewController.Instance.GetIdiomCount()).Append("/20000");
        mIdiomCount.text = stringBuilder.ToString();
    }
    
    /// <summary>
    /// 初始化图鉴数量为零的提示文本
    /// </summary>
    private void InitIdiomEmptyText(){
        mEmptyText = transform.Find("Bg/IdiomList/IdiomBookEmptyText").GetComponent<TextMeshProUGUI>();
        // A count of 0 leaves the empty label as it is in the scene; only a positive count hides
        // it.
        if (IdiomBookViewController.Instance.GetIdiomCount() > 0){
            mEmptyText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButton(){
        mCloseButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.CloseView(ViewName.IDIOM_BOOK_VIEW);
        });
    }

    /// <summary>
    /// 初始化图鉴各分组内容
    /// </summary>
    private void InitIdiomContent(){
        var groupList = IdiomBookViewController.Instance.GetIdiomGroup();
        mGroupListView.InitListView(groupList.Count, LoopListItem);
    }

    private LoopListViewItem2 LoopListItem(LoopListView2 listView, int index){
        // Each row comes from the prefab named IdiomGroupByInitials and is filled by index. The
        // index ranges over the group count passed to InitListView.
        LoopListViewItem2 item = listView.NewListViewItem("IdiomGroupByInitials");

        item.GetComponent<IdiomGroup>().Init(index);
        return item;
    }
    // Update is called once per frame
    void Update(){
        
    }
}
