/*
 * Plays a timed reward popup, then destroys itself. The mask fades to 0.7 alpha and three parts
 * scale in over 0.6 s while the spin part loops. At 1 s the coin fly starts from this object's
 * position with the user's current coin count. At 1.5 s everything scales out and fades over 0.6
 * s. SetCoinAniParams must supply the target text and transform before the 1 s mark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class RewardCoin : MonoBehaviour
{
    [SerializeField]
    private Image mMaskImage;

    [SerializeField]
    private Transform mSpinTrans;

    [SerializeField]
    private Transform mCoinBagTrans;

    [SerializeField]
    private Transform mCoinTextTrans;

    private TextMeshProUGUI coinText;
    private Transform coinTrans;

    // Start is called before the first frame update
    void Start()
    {
        InitMask();
        InitSpin();
        InitCoinScale();
        InitCoinFly();
        InitDestroy();
    }

    private void InitMask() {
        mMaskImage.DOFade(0.7f, 0.6f);
    }

    private void InitSpin() {
        // With -1 loops and DOTween's default restart loop type, the part turns to -40 degrees
        // every 0.3 s and starts over until OnDestroy kills it.
        mSpinTrans.DOLocalRotate(new Vector3(0, 0, -40), 0.3f).SetLoops(-1).SetEase(Ease.Linear);
    }

    private void InitCoinScale() {
        mSpinTrans.localScale = Vector3.zero;
        mCoinBagTrans.localScale = Vector3.zero;
        mCoinTextTrans.localScale = Vector3.zero;

        mSpinTrans.DOScale(Vector3.one, 0.6f);
        mCoinBagTrans.DOScale(Vector3.one, 0.6f);
        mCoinTextTrans.DOScale(Vector3.one, 0.6f);
    }

    public void SetCoinAniParams(TextMeshProUGUI text, Transform trans) {
        coinText = text;
        coinTrans = trans;
    }

    private void InitCoinFly() {
        StartCoroutine(WaitAndDoCoinAni());
    }

    IEnumerator WaitAndDoCoinAni() {
        yield return new WaitForSeconds(1f);

        // Read after the delay, so it is the coin count at the moment the fly begins.
        int startCoinCount = Singleton<UserDataController>.Instance.BackpackData.UserCoin;

        BrameTo.FlyAniController.CoinFlyAni(coinText, coinTrans, transform.position, startCoinCount);
    }

    private void InitDestroy() {
        StartCoroutine(WaitAndDestroy());
    }

    IEnumerator WaitAndDestroy() {
        yield return new WaitForSeconds(1.5f);

        mSpinTrans.DOScale(Vector3.zero, 0.6f);
        mCoinBagTrans.DOScale(Vector3.zero, 0.6f);
        mCoinTextTrans.DOScale(Vector3.zero, 0.6f);
        // Only the fade carries the Destroy, so the object goes when the 0.6 s fade completes,
        // about 2.1 s after Start.
        mMaskImage.DOFade(0, 0.6f).OnComplete(() => {
            Destroy(gameObject);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnDestroy() {
        // Kills every tween started here, including the endless spin, without completing them.
        mMaskImage.DOKill(false);
        mSpinTrans.DOKill(false);
        mCoinBagTrans.DOKill(false);
        mCoinTextTrans.DOKill(false);
    }
}
