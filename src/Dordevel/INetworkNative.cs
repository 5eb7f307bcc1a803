/*
 * Native-ad steps; ShowNative fills the given icon and label and returns their click action.
 */
using System;
using UnityEngine.UI;

namespace Dordevel
{
    public interface INetworkNative
    {
        void OnInitNative();
        void LoadNative();
        bool IsSupported();
        void OnUpdateNative();
        bool IsNativeLoaded();
        Action ShowNative(Image icon, Text label);
    }
}
