/*
 * Moves a text object to a local position over 0.7 s while tweening its font size to 40 over the
 * same time. It then runs an optional callback and destroys itself.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class TextObj : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetText(string text) {
        gameObject.GetComponent<TextMeshProUGUI>().text = text;
    }

    public void FlyToMatchObj(Vector3 localPos, Action OnCompleted = null) {
        gameObject.GetComponent<TextMeshProUGUI>().DOFontSize(40, 0.7f);
        transform.DOLocalMove(localPos, 0.7f).OnComplete(() => {
            // The callback runs before Destroy, while the text object still exists.
            if(OnCompleted != null) {
                OnCompleted();
            }
            Destroy(this.gameObject);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnDestroy() {
        // The transform's tweens and the text component's tweens are both killed.
        transform.DOKill(false);
        gameObject.GetComponent<TextMeshProUGUI>().DOKill(false);
    }
}
