using UnityEngine;

public class ConsentButton : MonoBehaviour
{
    private void Awake()
    {
        var isEuUser = PolicyChecker.IsEuUser();
        // IsEuUser reads no PolicyChecker instance, so this runs before or after its Start.
        gameObject.SetActive(isEuUser);
    }

    public void ShowConsentDialog()
    {
        PolicyChecker.ShowDialog(true, res =>
        {
            Debug.Log("On policy close: " + res);
        });
    }
}
