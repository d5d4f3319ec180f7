/*
 * Shows an idiom's translation popup. On Start it looks up child text objects by fixed paths and
 * fills them with the idiom, its pinyin and its translation from TranslationViewController. It
 * then wires the close button, the add-to-idiom-book button and a clickable feedback text.
 */
using DG.Tweening;
using BrameTo;
using BrameToUtil;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TranslationView : MonoBehaviour
{
    [SerializeField] private Button mCloseButton;
    [SerializeField] private Button mAddIdiomBookButton;

    private TextMeshProUGUI mTitleIdiomText;
    private TextMeshProUGUI mPinYinText;
    private TextMeshProUGUI mTranslationText;
    private TextMeshProUGUI mFeedBackText;

    private void Start()
    {
        InitTitle();
        InitButton();
        InitTranslation();
        InitFeedBack();
    }

    #region Init
    private void InitTitle()
    {
        // Transform.Find returns null when a path does not match the prefab, and GetComponent on
        // that null then throws, which stops the rest of Start.
        mTitleIdiomText = transform.Find("Bg/TitleImage/TitleIdiomText").GetComponent<TextMeshProUGUI>();
        mPinYinText = transform.Find("Bg/PronunciationText").GetComponent<TextMeshProUGUI>();
        mTitleIdiomText.text = Singleton<TranslationViewController>.Instance.GetIdiom();
        mPinYinText.text = Singleton<TranslationViewController>.Instance.GetChinesePinYin();
    }

    private void InitButton()
    {
        mCloseButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.TRANSLATION_VIEW);
        });
        mAddIdiomBookButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // The view is closed before the idiom is read and added, so the idiom comes from the
            // controller, not from this view's text.
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.TRANSLATION_VIEW);
            string t_idiom = Singleton<TranslationViewController>.Instance.GetIdiom();
            Singleton<TranslationViewController>.Instance.AddToIdiomBook(t_idiom);
        });
    }

    private void InitTranslation()
    {
        mTranslationText = transform.Find("Bg/TranslationImage/TranslationContentText").GetComponent<TextMeshProUGUI>();
        mTranslationText.text = Singleton<TranslationViewController>.Instance.GetIdiomTranslation();
    }
    #endregion

    #region FeedBack
    private void InitFeedBack()
    {
        mFeedBackText = transform.Find("Bg/FeedBackText").GetComponent<TextMeshProUGUI>();
        // The feedback text has no Button, so a SuperScrollView ClickEventListener on its
        // GameObject makes it clickable.
        SuperScrollView.ClickEventListener.Get(mFeedBackText.gameObject).SetClickEventHandler(OnFeedBack);
    }

    private void OnFeedBack(GameObject obj)
    {
        // Feedback only shows a fixed toast, and nothing is sent or stored here.
        ToastController.ShowToast("感谢反馈，我们会对该词进行审查");
    }
    #endregion

    #region Refresh
    private void Update()
    {
    }
    #endregion
}
