/*
 * Handles one fill slot in a poetry sentence. A tap moves the PoetryGameViewController's selection
 * frame onto this slot. On a match the slot drops its background, fades its text to the match
 * color and plays a star animation from its position. It also asks the controller to add stars.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;

public class PoetryTile : MonoBehaviour
{
    [SerializeField]
    private Image mFillBg;

    [SerializeField]
    private TextMeshProUGUI mCharacterText;


    private Color match_text_color;

    private bool isMoved;


    void Start()
    {
        // Set in Start, so TextColorChange relies on Start having run before a match.
        match_text_color = new Color(59/255f, 142/255f, 19/255f);
    }

    public void MatchSuccess()
    {
        mFillBg.gameObject.SetActive(false);
        TextColorChange();
        // Passes 0 as times to the controller's AddStar, after the star animation starts at this
        // slot's position.
        ShowCoinFly(0);
    }

    public void NotMatch()
    {
        
    }

    private void TextColorChange()
    {
        mCharacterText.DOColor(match_text_color, 1f);
    }

    public void DestroyTile()
    {
        Destroy(gameObject);
    }

    public void ShowCoinFly(int times = 0)
    {
        Singleton<PoetryGameViewController>.Instance.ShowStarAni(transform.position);
        Singleton<PoetryGameViewController>.Instance.AddStar(times);
    }

    void Update()
    {
        
    }

    public void OnTileClick()
    {
        Singleton<PoetryGameViewController>.Instance.FrameMoveToFillTile(transform);
    }

    private void OnDestroy()
    {
        transform.DOKill();
    }
}
