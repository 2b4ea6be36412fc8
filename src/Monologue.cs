/*
 * Singleton that shows a hint on a UI panel and hides it once the deadline passes, as checked in
 * Update. Hide sets the deadline to -1, which stops the check until the next hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class Monologue : Singleton<Monologue>
{
    public GameObject ui;
    public Text textUI;

    public float duration = 3;

    private float time;

    public void ShowHint(string text)
    {
        ShowHint(text, duration);
    }

    public void ShowHint(string text, float duration)
    {
        textUI.text = text;
        ui.SetActive(true);

        time = Time.time + duration;
    }

    public void Hide()
    {
        ui.SetActive(false);
        time = -1;
    }

    private void Update()
    {
        if(time > 0 && Time.time > time)
        {
            Hide();
        }
    }
}
