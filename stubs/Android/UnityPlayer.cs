// Stand-in for the Android Java class com.unity3d.player.UnityPlayer (Android is not rebuilt):
// AndroidJavaClass binds its Java name to this class. See README.md.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static object currentActivity = new object();

        /// <summary>
        /// Calls the method on the active object of that name, as the engine's bridge does.
        /// </summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(objectName);
            if (target != null)
            {
                target.SendMessage(methodName, message);
            }
        }
    }
}
