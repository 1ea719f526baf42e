/*
 * Shows a countdown label and activates the webview object when it ends. Show runs every second
 * starting at one second, so with countDown at 2 the view appears at two seconds and the repeat is
 * cancelled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneManager : MonoBehaviour
{
    public GameObject webview;
    public Text countDownText;

    int countDown = 2;
    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("Show", 1.0f, 1.0f);
    }

    private void Show()
    {
        countDown--;
        countDownText.text = "Show web view in " + countDown + "s";
        if (countDown == 0)
        {
            webview.SetActive(true);
            CancelInvoke();
        }
    }
}
