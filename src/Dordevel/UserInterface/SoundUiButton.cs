/*
 * Makes a button a sound on/off switch. Each click flips isOn, writes it to the current
 * PlayerProfile settings when a profile exists, and swaps the button sprite. Start loads the
 * stored value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface
{
  [RequireComponent(typeof(Button))]
  public class SoundUiButton : MonoBehaviour
  {
    #region Properties

    [Header("General settings")]
    [SerializeField]
    private bool isOn;

    [Header("View settings")]
    [SerializeField]
    private Sprite isOnSprite;
    [SerializeField]
    private Sprite isOffSpite;

    private Button targetButton;

    #endregion
    #region Unity methods

    private void Awake()
    {
      targetButton = GetComponent<Button>();
    }
    private void Start() => Init();
    /// <summary>
    /// Awake runs before OnEnable, so targetButton is already set here. The add/remove pair means
    /// each enable adds the listener once.
    /// </summary>
    private void OnEnable() => targetButton.onClick.AddListener(SwitchValue);
    private void OnDisable() => targetButton.onClick.RemoveListener(SwitchValue);

    #endregion
    #region Class methods

    public void Init()
    {
      // With no PlayerProfile instance, the switch starts on regardless of the serialized isOn.
      isOn = true;
      if (PlayerProfile.Instance != null)
      {
        isOn = PlayerProfile.Instance.CurrentSettings.SoundsAreEnabled;
      }
      UpdateView();
    }

    private void SwitchValue()
    {
      isOn = !isOn;

      if (PlayerProfile.Instance != null)
      {
        // Without a profile, a click only changes the sprite and nothing is stored.
        PlayerProfile.Instance.CurrentSettings.SoundsAreEnabled = isOn;
      }
      UpdateView();
    }

    private void UpdateView()
    {
      if (isOn)
      {
        targetButton.image.sprite = isOnSprite;
      }
      else
      {
        targetButton.image.sprite = isOffSpite;
      }
    }

    #endregion
  }
}
