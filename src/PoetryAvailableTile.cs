/*
 * Runs one loose character tile in the poetry game. A tap either flies its background into the
 * slot the PoetryGameViewController has selected or pulls it back home. isMoved records which of
 * these two states the tile is in. Moving links the tile to the selected slot, advances the
 * controller's frame and asks the controller to check the sentence once the 0.2-second move ends.
 * Moving back unlinks it and restores the home sprite and text color. The controller can also
 * reset the tile with BackToOrigin, mark the match, or clear it away with CleanPuzzleTile.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PoetryAvailableTile : MonoBehaviour
{
    [SerializeField]
    private Image mCharacterBg;

    [SerializeField]
    private TextMeshProUGUI mCharacterText;

    /// <summary>
    /// True while the background sits in a fill slot; cleared by a tap, BackToOrigin or
    /// CleanPuzzleTile.
    /// </summary>
    private bool isMoved;

    /// <summary>
    /// Filled in Start, so the sprite and color setters depend on Start having run; before that
    /// these hold null and the default color.
    /// </summary>
    private Sprite origin_sp;
    private Sprite selected_sp;
    private Sprite notMatch_sp;
    private Color origin_text_color;

    void Start()
    {
        InitView();     
    }

    private void InitView()
    {
        origin_sp = Resources.Load("Images/tile/tile_icon_1", typeof(Sprite)) as Sprite;
        selected_sp = Resources.Load("Images/View/IdiomFillGameView/match_bg", typeof(Sprite)) as Sprite;
        notMatch_sp = Resources.Load("Images/View/IdiomFillGameView/not_match_bg", typeof(Sprite)) as Sprite;
        origin_text_color = mCharacterText.color;
    }

    /// <summary>
    /// Hides the background and shrinks the tile to zero over 0.2 seconds. The object is kept, not
    /// destroyed.
    /// </summary>
    public void MatchSuccess()
    {
        mCharacterBg.gameObject.SetActive(false);
        transform.DOScale(Vector3.zero, 0.2f);
    }

    public void NotMatch()
    {
        mCharacterBg.sprite = notMatch_sp;
        mCharacterText.color = Color.red;
    }

    public void CharacterToOrigin()
    {
        mCharacterBg.sprite = origin_sp;
        mCharacterText.color = origin_text_color;
    }

    public void ChangeToSelectedColor()
    {
        mCharacterBg.sprite = notMatch_sp;
    }

    void Update()
    {
        
    }

    public bool IsMoved()
    {
        return isMoved;
    }

    public void OnTileClick()
    {
        if(isMoved)
        {
            isMoved = false;
            // DOKill stops a move still in flight, so the move back does not fight a half-done
            // tween.
            mCharacterBg.transform.DOKill();
            UnlinkTile();
            Singleton<PoetryGameViewController>.Instance.FrameMoveToSelectedTile();
            TileMoveBack();   
            CharacterToOrigin();
            Singleton<PoetryGameViewController>.Instance.TileToSelectedColor();
        }
        else
        {
            // Does nothing when the controller refuses a link, so isMoved stays false and no tween
            // starts.
            if(!Singleton<PoetryGameViewController>.Instance.IsSelectedTileCanLink())
            {
                return;
            }
            
            isMoved = true;
            mCharacterBg.transform.DOKill();
            // The sentence check waits for the tween's OnComplete, so it runs only once the tile
            // has reached the slot.
            TileMoveToSelectedTile(() => 
            {
                Singleton<PoetryGameViewController>.Instance.CheckPoetrySentenceMatch();
            });   
            LinkTile();
            Singleton<PoetryGameViewController>.Instance.FrameMoveToNextFillTile();
            ChangeToSelectedColor();
        }
    }
    
    private void TileMoveToSelectedTile(System.Action OnCompleted = null)
    {
        Vector3 desPos = Singleton<PoetryGameViewController>.Instance.GetSelectedTilePos();
        // Only the background moves and shrinks. The tile's own transform stays put, so
        // TileMoveBack can return it to local zero.
        Vector3 desScale = new Vector3(0.73333335f, 0.7916667f);
        
        mCharacterBg.transform.DOMove(desPos, 0.2f).OnComplete(() => 
        {
            if(null != OnCompleted)
            {
                OnCompleted();
            }
        });
        mCharacterBg.transform.DOScale(desScale, 0.2f);
    }

    private void LinkTile()
    {
        Singleton<PoetryGameViewController>.Instance.SelectedTileLinkAvaTile(transform);
    }

    private void TileMoveBack(System.Action OnCompleted = null)
    {
        mCharacterBg.transform.DOLocalMove(Vector3.zero, 0.2f).OnComplete(() =>
        {
            if(null != OnCompleted)
            {
                OnCompleted();
            }
        });
        mCharacterBg.transform.DOScale(Vector3.one, 0.2f);
    }

    private void UnlinkTile()
    {
        Singleton<PoetryGameViewController>.Instance.SelectedTileUnlinkAvaTile(transform);
    }

    /// <summary>
    /// Resets state and visuals without UnlinkTile or a frame move, unlike a tap.
    /// </summary>
    public void BackToOrigin(System.Action OnCompleted = null)
    {
        isMoved = false;
        TileMoveBack(OnCompleted);
        CharacterToOrigin();
    }

    public void DestroyTile()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// A moved tile slides home first, then shrinks to zero and is destroyed, about 0.4 seconds in
    /// all. A resting tile only shrinks, over 0.2 seconds.
    /// </summary>
    public void CleanPuzzleTile()
    {
        if(isMoved)
        {
            BackToOrigin(()=> 
            {
                transform.DOScale(Vector3.zero, 0.2f).OnComplete(()=> 
                {
                    transform.DOKill();
                    Destroy(gameObject);
                });
            });
        }
        else
        {
            transform.DOScale(Vector3.zero, 0.2f).OnComplete(()=> 
            {
                transform.DOKill();
                Destroy(gameObject);
            });
        }
    }

    private void OnDestroy()
    {
        transform.DOKill();
    }
}
