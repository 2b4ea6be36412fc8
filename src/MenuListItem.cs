/*
 * Menu entry that shows the owning MenuList's selectedPrefix and a space before its original text
 * while selected, and runs its UnityEvent when invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Text))]
public class MenuListItem : MonoBehaviour
{
    public MenuList menuList;
    public UnityEvent action;

    bool selected;
    string text;
    Text textComponent;

    void Start()
    {
        textComponent = GetComponent<Text>();
        // The original text is captured once, so the prefix never stacks.
        text = textComponent.text;
        UpdateText();
    }

    public void Select()
    {
        // Repeated calls return early, so the text is only rebuilt on a change.
        if (selected) return;
        selected = true;
        UpdateText();
    }

    public void Deselect()
    {
        if (!selected) return;
        selected = false;
        UpdateText();
    }

    private void UpdateText()
    {
        // MenuList can call Select before this Start runs; the flag is kept and Start then draws
        // it.
        if (textComponent == null) return;
        if (selected)
        {
            textComponent.text = menuList.selectedPrefix + " " + text;
        } else
        {
            textComponent.text = text;
        }
    }

    public void Invoke()
    {
        action.Invoke();
    }
}
