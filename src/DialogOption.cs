/*
 * One entry in the dialog option list. It shows its title and marks selection with ">" and bold
 * text, while DialogSystem creates it, sets its index and title, and toggles its selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogOption : MonoBehaviour
{
    
    public Text text;

    public Text selectionIndicator;
    
    public string title;

    public int index;

    public bool selected;

    void Start()
    {
        // SetTitle only stores the title, so the text appears when Start runs after instantiation.
        text.text = title;
        Refresh();
    }

    public void SetTitle(string title)
    {
        this.title = title;
        Refresh();
    }

    public void Select()
    {
        selected = true;

        Refresh();
    }

    public void Unselect()
    {
        selected = false;

        Refresh();
    }

    private void Refresh()
    {
        // Only text is checked for null; selectionIndicator must be assigned whenever text is.
        if (text != null)
        {
            if (selected)
            {
                selectionIndicator.text = ">";
                text.fontStyle = FontStyle.Bold;
            }
            else
            {
                selectionIndicator.text = " ";
                text.fontStyle = FontStyle.Normal;
            }
        }
    }
}
