/*
 * Builds the top bar and buttons of the idiom fill game screen and hands its transforms to
 * IdiomFillGameViewController, which runs the game. Start finds text and image components by
 * hierarchy path and fills them from that controller and UserDataController. It then registers
 * RefreshProgress as the controller's SetProgressBar delegate and calls BuildGame last. Every
 * frame, Update asks the controller to refresh the progress bar.
 */
using System.Text;
using BrameTo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IdiomFillGameView : MonoBehaviour
{
    [SerializeField] private Transform mTilesTrans;
    [SerializeField] private Button mPauseButton;
    [SerializeField] private Transform mAvailableTilesTrans;
    [SerializeField] private Button mHintButton;
    
    // 第N关文本组件
    private TextMeshProUGUI mCurrentLevelText;
    
    private TextMeshProUGUI mCoinCountText;
    
    private TextMeshProUGUI mStarCountText;
    
    private TextMeshProUGUI mProgressStarRewardTimesText;
    
    // 提示按钮上的免费or数字文本
    private TextMeshProUGUI mHintBtnCountText;

    // 左右两侧的进度条组件
    private Image mProgressImageL;
    private Image mProgressImageR;
    
    // 星球图标组件
    private Image mStarImage;

    // Start is called before the first frame update
    void Start(){
        InitButton();
        InitCurLevelText();
        InitProgressAndStar();
        InitCoinCountText();
        InitHintBtnText();
        
        // Kept last so that every label, the star transforms and the progress delegate are in
        // place before BuildGame is called.
        InitViewController();
    }

    public void InitButton(){
        mPauseButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.ShowNormalView(ViewName.PAUSE_VIEW);
        });
        mHintButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            IdiomFillGameViewController.Instance.OnHintButton();
        });
    }

    /// <summary>
    /// 初始化并刷新提示按钮（左小灯泡按钮）的数量文本
    /// </summary>
    private void InitHintBtnText(){
        mHintBtnCountText = mHintButton.transform.Find("CountText").GetComponent<TextMeshProUGUI>();
        RefreshHintBtnCountText();
    }
    
    /// <summary>
    /// 额外刷新一下文本，如果拥有灯泡就显示数量，否则显示免费
    /// </summary>
    public void RefreshHintBtnCountText(){
        // A count of 0 or less shows the literal "免费" instead of a number.
        if (IdiomFillGameViewController.Instance.GetHintBtnCount() > 0)
        {
            mHintBtnCountText.text = IdiomFillGameViewController.Instance.GetHintBtnCount().ToString();
        }
        else
        {
            mHintBtnCountText.text = "免费";
        }
    }

    /// <summary>
    /// 初始化当前关卡文字,若以成语填字游戏，则显示当关的长度
    /// </summary>
    private void InitCurLevelText(){
        mCurrentLevelText = transform.Find("Content/TopWidgets/LevelText").GetComponent<TextMeshProUGUI>();
        RefreshLevelCount();
    }

    public void RefreshLevelCount()
    {
        int curLevel = IdiomFillGameViewController.Instance.GetCurLevel();
        // When IsFillGame is false, the poetry controller's level replaces the fill game's. Level
        // 5 renders as "第5关".
        if (!IdiomFillGameViewController.Instance.IsFillGame) 
            curLevel = PoetryGameViewController.Instance.GetCurLevel();
        
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("第").Append(curLevel).Append("关");
        mCurrentLevelText.text = stringBuilder.ToString();
    }
    

    /// <summary>
    /// 初始化角落里的金币数目
    /// </summary>
    private void InitCoinCountText(){
        mCoinCountText = transform.Find("Content/TopWidgets/CoinBg/CoinText").GetComponent<TextMeshProUGUI>();
        // The coin text is set only here, from the backpack data at start.
        mCoinCountText.text = Singleton<UserDataController>.Instance.BackpackData.UserCoin.ToString();
    }

    /// <summary>
    /// 初始化左右进度条和星球
    /// </summary>
    private void InitProgressAndStar(){
        // 进度条
        mProgressImageL = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/ProgressImgL")
            .GetComponent<Image>();
        mProgressImageR = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/ProgressImgR")
            .GetComponent<Image>();
        // Both halves start empty and get equal fill amounts here and in RefreshProgress, so the
        // bar grows evenly on both sides.
        mProgressImageL.fillAmount = 0;
        mProgressImageR.fillAmount = mProgressImageL.fillAmount;
        
        // 右侧星星板块
        mStarImage = transform.Find("Content/TopWidgets/ProgressBg/StarIcon").GetComponent<Image>();
        // 角落的星球数量文本
        mStarCountText = transform.Find("Content/TopWidgets/ProgressBg/StarText").GetComponent<TextMeshProUGUI>();
        // 左侧进度条末尾 x 7 的倍率文本
        mProgressStarRewardTimesText = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/StarTimesText")
            .GetComponent<TextMeshProUGUI>();
        
        InitStarCount();
        InitRewardStarTimes();
        // Hands the star icon, star count and multiplier transforms to the controller, so these
        // path lookups must succeed before InitViewController runs.
        IdiomFillGameViewController.Instance.SetStarObjsTrans(mStarImage.transform, mStarCountText.transform,mProgressStarRewardTimesText.transform);
    }
    /// <summary>
    /// 刷新进度条（视觉层面）
    /// </summary>
    /// <param name="amount"></param>
    private void RefreshProgress(float amount){
        // Unity clamps Image.fillAmount to 0–1, so 0.5 fills half of each side and 1.5 acts as 1.
        mProgressImageL.fillAmount = amount;
        mProgressImageR.fillAmount = mProgressImageL.fillAmount;
    }
    
    /// <summary>
    /// 初始化右侧星星数量
    /// </summary>
    private void InitStarCount(){
        mStarCountText.text = IdiomFillGameViewController.Instance.GetStarCount().ToString();
    }
    
    /// <summary>
    /// 初始化右侧星星倍率
    /// </summary>
    private void InitRewardStarTimes(){
        // Prefixes "x", so a multiplier of 7 shows as "x7".
        mProgressStarRewardTimesText.text = "x" + IdiomFillGameViewController.Instance.GetRewardStarTimes();
    }
    
    /// <summary>
    /// 初始化VC的上下文
    /// </summary>
    private void InitViewController(){
        // Gives the controller the board container and the available-tile container before the
        // game is built.
        IdiomFillGameViewController.Instance.SetTilesParent(mTilesTrans, mAvailableTilesTrans);
        // 绑定方法
        IdiomFillGameViewController.Instance.SetProgressBar = RefreshProgress;
        // 构建游戏
        IdiomFillGameViewController.Instance.BuildGame();
    }
    
    // Update is called once per frame
    void Update()
    {
        // 刷新进度条
        IdiomFillGameViewController.Instance.RefreshProgressBar();
    }
}
