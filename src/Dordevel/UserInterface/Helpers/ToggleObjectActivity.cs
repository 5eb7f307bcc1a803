/*
 * Shows one of two images for a UI Toggle: the background when it is off and the checkmark when it
 * is on. OnValueChangedEventHandler sets both enabled flags from toggle.isOn. It runs once in
 * Awake, and it runs on later changes only if it is hooked to the Toggle's value-changed event. In
 * the editor, Reset fills empty image links from the child named "Background" and that child's own
 * child "Checkmark".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Helpers
{
  [RequireComponent(typeof(Toggle))]
  public class ToggleObjectActivity : MonoBehaviour
  {
    #region Properties

    [SerializeField]
    [Tooltip("Default name \"Background\". Means: switch Off image")]
    private Image backgroundImage;

    [SerializeField]
    [Tooltip("Default name \"Checkmark\". Means: switch On image")]
    private Image checkmarkImage;

    private Toggle toggle;

    public Image IsOffImage => backgroundImage;
    public Image IsOnImage => checkmarkImage;

    #endregion
    #region Unity methods

    private void Awake()
    {
      toggle = GetComponent<Toggle>();
      // Matches the images to the toggle's starting state before any change event arrives.
      OnValueChangedEventHandler();
    }

    private void Reset()
    {
      GameObject offImageGameObject = null;
      GameObject onImageGameObject = null;
      Transform targetTransform;

      if (backgroundImage == null &&
        (targetTransform = transform.Find("Background")) != null)
      {
        offImageGameObject = targetTransform.gameObject;
        backgroundImage = offImageGameObject.GetComponent<Image>();
        // The checkmark is searched for only under Background, and only when the background link
        // was empty and Background was found.
        if (checkmarkImage == null && (targetTransform = offImageGameObject.transform.Find("Checkmark")) !=null)
        {
          onImageGameObject = targetTransform.gameObject;
          checkmarkImage = onImageGameObject.GetComponent<Image>();
        }
      }
      else
      {
        // This also logs when backgroundImage was already set, since the else covers both failed
        // conditions.
        Debug.LogWarningFormat("BackgroundImage component now found, on \"{0}\" GameObject. Please, set links manually", gameObject.name);
      }
    }
    #endregion
    #region Class methods

    /// <summary>
    /// Event-handler of UnityEngine.UI.Toggle "Value Changed" event.
    /// <para>Switch ON and OFF images.</para>
    /// </summary>
    public void OnValueChangedEventHandler()
    {
      if (backgroundImage != null)
      {
        // The two images are kept opposite, so exactly one of them shows when both are set.
        backgroundImage.enabled = !toggle.isOn;
      }

      if (checkmarkImage != null)
      {
        checkmarkImage.enabled = toggle.isOn;
      }
    }
    #endregion
  }
}
