/*
 * Tutorial popup whose only behavior is a close button that plays the click sound and closes the
 * tutorial view through ViewController.
 */
using UnityEngine;
using UnityEngine.UI;
using BrameTo;
using BrameToUtil;
using TMPro;
using DG.Tweening;

public class TutorialView : MonoBehaviour
{
    // 关闭按钮
    [SerializeField] private Button mCloseButton;

    private void Start()
    {
        InitButton();
    }

    #region Init
    private void InitButton()
    {
        mCloseButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.TUTORIAL_VIEW);
        });

    }
    #endregion


    private void Update()
    {
    }
}
