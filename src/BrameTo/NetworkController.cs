using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Runtime.CompilerServices;
using BrameToUtil;

namespace BrameTo
{
    /// <summary>
    /// Shows and closes the network view. Each page that offers a settings jump handles it itself.
    /// </summary>
    public class NetworkController : MonoSingleton<NetworkController>
    {
        //其他页面有 跳转网络设置页面 在每个页面自己实现

        //跳转到设置页面
        public void JumpToSettings()
        {
        }

        //显示网络不可用弹窗
        public void ShowNetworkDisabledView(string msg)
        { 
             BrameToUtil.ViewController.ShowPopUpView(ViewName.NETWORK_VIEW);
        }

        //隐藏网络不可用弹窗
        public void HideNetworkDisabledView(string msg)
        {       
             BrameToUtil.ViewController.CloseView(ViewName.NETWORK_VIEW, null);
        }
    }

}
