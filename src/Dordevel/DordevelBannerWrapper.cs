/*
 * Gives banner Load, Show and Hide entry points with empty bodies and an IsEnabled flag that stays
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    public class DordevelBannerWrapper
    {
        private bool isEnabled = false;

        public bool IsEnabled
        {
            get { return isEnabled; }
        }

        public void Load(bool ShowBannerAtLoad)
        {
        }

        public void Show()
        {
        }

        public void Hide(bool disable = true)
        {
        }
    }
    
}
