/*
 * Offers one tool, chosen by the static ToolType, in exchange for watching a rewarded video or
 * making a purchase. Start shows the tool's icon and description and fills in the price. It also
 * registers the price refresh with VideoGetBtnToolViewController so the controller can update the
 * text later.
 */
using BrameTo;
using BrameToUtil;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VideoGetBtnToolView : MonoBehaviour
{
    /// <summary>
    /// Static, so it can be set before the view opens. It is read once in Start and keeps its value
    /// between openings.
    /// </summary>
    public static ButtonToolType ToolType;
    [SerializeField] private Button mCloseBtn;
    [SerializeField] private Button mVideoBtn;
    [SerializeField] private Button mPurchaseBtn;
    [SerializeField] private Image mToolImage;
    [SerializeField] private TextMeshProUGUI mToolText;


    private void Start()
    {
        InitButtons();
        InitTool();
        RefreshPurchaseBtnText();
        InitController();
    }

    #region Init
    private void InitButtons()
    {
        mCloseBtn.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.VIDEO_GET_BTN_TOOL_VIEW);
        });

        mVideoBtn.onClick.AddListener(() =>
        {
            // When no rewarded video is loaded, the click only shows a toast and nothing is
            // played.
            if (!MonoSingleton<AdsController>.Instance.IsRewardedVideoLoaded())
            {
                ToastController.ShowToast("视频广告未加载好");
                return;
            }

            MonoSingleton<AdsController>.Instance.ShowRewardedVideo(() =>
            {
                // The reward work is queued on DoOnMainThread.ExecuteOnMainThread rather than run
                // inside the ad callback. The sound, reward, refresh and close therefore happen
                // when that queue is processed.
                DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                {
                    Singleton<SoundController>.Instance.PlayButtonClick();
                    Singleton<VideoGetBtnToolViewController>.Instance.RewardBtnTool();
                    Singleton<VideoGetBtnToolViewController>.Instance.RefreshView();
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.VIDEO_GET_BTN_TOOL_VIEW);
                });
            }, "VideoBoost");
        });

        mPurchaseBtn.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // A purchase leaves the view open and refreshes it, whereas a video reward closes it.
            Singleton<VideoGetBtnToolViewController>.Instance.OnPurchaseBtn();
            Singleton<VideoGetBtnToolViewController>.Instance.RefreshView();
        });
    }

    private void InitTool()
    {
        // All four sprites are loaded even though only the one for ToolType is used. A ToolType
        // matching none of the branches keeps the prefab's sprite and text.
        Sprite hintSp = Resources.Load("Images/View/GameView/hint_icon", typeof(Sprite)) as Sprite;
        Sprite seekSp = Resources.Load("Images/View/GameView/seek_icon", typeof(Sprite)) as Sprite;
        Sprite findSp = Resources.Load("Images/View/GameView/find_icon", typeof(Sprite)) as Sprite;
        Sprite refreshSp = Resources.Load("Images/View/CombinationGameView/refresh_icon", typeof(Sprite)) as Sprite;

        if (ToolType == ButtonToolType.HintButton)
        {
            mToolImage.sprite = hintSp;
            mToolText.text = "显示成语的首尾字";
        }
        else if (ToolType == ButtonToolType.SeekButton)
        {
            mToolImage.sprite = seekSp;
            mToolText.text = "找到成语的第一个字";
        }
        else if (ToolType == ButtonToolType.FindButton)
        {
            mToolImage.sprite = findSp;
            mToolText.text = "去除干扰字";
        }
        else if (ToolType == ButtonToolType.RefreshButton)
        {
            mToolImage.sprite = refreshSp;
            mToolText.text = "刷新方块布局";
        }
        // SetNativeSize runs for every type and resizes the image to whatever sprite it ends up
        // with.
        mToolImage.SetNativeSize();
    }

    private void RefreshPurchaseBtnText()
    {
        mPurchaseBtn.transform.Find("PriceText").GetComponent<TextMeshProUGUI>().text =
            Singleton<VideoGetBtnToolViewController>.Instance.GetBtnToolPrice().ToString();
    }

    private void InitController()
    {
        // Plain assignment replaces any callback registered earlier, so only the latest view
        // receives price updates.
        Singleton<VideoGetBtnToolViewController>.Instance.OnRefreshPurchaseBtnText = RefreshPurchaseBtnText;
    }
    #endregion

    #region Refresh
    private void Update()
    {
    }
    #endregion
}
