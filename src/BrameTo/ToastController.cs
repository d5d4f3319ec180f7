/*
 * Shows a popup message by setting Toast.Message, then opening the TOAST view.
 */
using UnityEngine;
using UnityEngine.UI;
namespace BrameTo
{
    public class ToastController
    {
        public static void ShowToast(string message)
        {
            Toast.Message = message;
            BrameToUtil.ViewController.ShowPopUpView(ViewName.TOAST);
        }
    }
}
