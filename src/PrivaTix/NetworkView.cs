/*
 * Wires the network dialog's two buttons: one opens settings via the NetworkController singleton,
 * the other closes this view.
 */
using UnityEngine;
using UnityEngine.UI;
using GameCore;

namespace PrivaTix
{
    public class NetworkView : MonoBehaviour
    {
        [SerializeField] private Button mSettingButton;
        [SerializeField] private Button mContinueButton;
        // Start is called before the first frame update
        void Start()
        {
            // Both buttons must be assigned in the inspector, or Start throws when adding
            // listeners.
            this.mSettingButton.onClick.AddListener(() =>
            {
                MonoSingleton<BrameTo.NetworkController>.Instance.JumpToSettings();
            });

            this.mContinueButton.onClick.AddListener(() =>
            {
                BrameToUtil.ViewController.CloseView(BrameTo.ViewName.NETWORK_VIEW);
            });
        }
    }
}
