/*
 * A fixed slot tile in the riddle game whose character stays covered by a mask until MatchSuccess
 * hides it. Clicking the tile moves the controller's selection frame onto it.
 */
using UnityEngine;
using BrameTo;
using BrameToUtil;
using UnityEngine.UI;
using DG.Tweening;

public class RiddleTile : MonoBehaviour
{
    [SerializeField] private Image mCharacterMask;

    #region Unity function
    private void Start()
    {
        
    }
    #endregion

    private void HideMask()
    {
        mCharacterMask.gameObject.SetActive(false);
    }

    public void MatchSuccess()
    {
        HideMask();
    }

    #region Unity function
    private void Update()
    {
    }
    #endregion

    #region Match
    public void OnTileClick()
    {
        Singleton<RiddleGameViewController>.Instance.FrameMoveTo(transform);
    }

    public void PlayCoinAni() 
    {
        // Both calls run together: the star animation starts at the tile's world position, and the
        // star is added in the same call.
        Singleton<RiddleGameViewController>.Instance.ShowStarAni(transform.position);
        Singleton<RiddleGameViewController>.Instance.AddStar();
    }
    #endregion

    public void DestroyTile()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        transform.DOKill();
    }
}
