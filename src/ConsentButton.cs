using UnityEngine;

public class ConsentButton : MonoBehaviour
{
    private void Awake()
    {
        var isEuUser = PolicyChecker.IsEuUser();
        // PolicyChecker.Start must run first, because IsEuUser reads its instance.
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
