/*
 * Background tile that RememberPos lifts 2000 units above its stored local Y; TileDrop then eases
 * it back down in 0.03 s. RememberPos must run first, or TileDrop targets Y = 0.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BgTile : MonoBehaviour
{
    private float OriginLocalPosY;
    void Start(){
    }
    public void RememberPos(){
        OriginLocalPosY = transform.localPosition.y;
        transform.localPosition = transform.localPosition + new Vector3(0, 2000);
    }

    // 方块下落
    public void TileDrop(){
        transform.DOLocalMoveY(OriginLocalPosY, 0.03f).SetEase(Ease.OutCubic);
    }

    // Update is called once per frame
    void Update(){
    }

    private void OnDestroy() {
        transform.DOKill();
    }
}
