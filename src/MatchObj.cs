using UnityEngine;
using DG.Tweening;
using TMPro;

/// <summary>
/// Slot that holds one matched idiom; the text stays hidden until ShowIdiomText is called.
/// </summary>
public class MatchObj : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI mIdiomText;

    private string idiomStr;

    /// <summary>
    /// 获取obj的成语文字
    /// </summary>
    /// <returns>成语文字</returns>
    public string GetObjIdiomStr() {
        return idiomStr;
    }

    // Start is called before the first frame update
    void Start() {
        HideIdiomText();
    }

    /// <summary>
    /// 给obj添加成语文字
    /// </summary>
    /// <param name="text">文字</param>
    public void SetIdiomText(string text) {
        // The stored string is what GetObjIdiomStr returns, independent of whether the label is
        // visible.
        idiomStr = text;
        mIdiomText.text = text;
    }

    /// <summary>
    /// 隐藏成语文字
    /// </summary>
    public void HideIdiomText() {
        mIdiomText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示成语文字
    /// </summary>
    public void ShowIdiomText() {
        mIdiomText.gameObject.SetActive(true);
    }

    public void DestroyObj() {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update() {
        
    }

    /// <summary>
    /// Kills transform tweens without completing them so callbacks do not fire after destruction.
    /// </summary>
    void OnDestroy() {
        transform.DOKill(false);
    }
}
