/*
 * Shows one idiom. When clicked, it passes the displayed text to TranslationViewController and
 * opens the translation popup. Calling Init again on a reused grid item replaces the idiom.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class IdiomLabel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI mIdiomText;

    public void Init(string idiom) {
        mIdiomText.text = idiom;
        SuperScrollView.ClickEventListener.Get(gameObject).SetClickEventHandler(ShowTranslationView);
    }

    private void ShowTranslationView(GameObject obj) {
        Singleton<TranslationViewController>.Instance.SetIdiom(mIdiomText.text);
        BrameToUtil.ViewController.ShowPopUpView(BrameTo.ViewName.TRANSLATION_VIEW);
    }

    private void AdjustLabelWidth(string idiom) {
        char[] letterList = idiom.ToCharArray();

        if (letterList.Length > 5) {
            // Each character beyond five adds 33 to the width, so a 7-character idiom widens the
            // label by 66.
            int width = (letterList.Length - 5) * 33;
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetComponent<RectTransform>().sizeDelta.x + width, transform.GetComponent<RectTransform>().sizeDelta.y);
        }
    }
}
