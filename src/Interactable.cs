/*
 * Forwards player focus and interaction to the component set as actingComponent, which must
 * implement IAction and may implement IDynamicInteraction for a changing prompt. Awake assigns a
 * persistent Id, resolves both interfaces and builds the first prompt. Focus shows the hint object
 * and refreshes the prompt. Each interaction runs the action and then rebuilds the prompt so it
 * reflects the new state. While Inactive, focus, unfocus and interaction do nothing.
 */
using UnityEngine;

/// <summary>
/// This class encapsulates an interactable object.
/// The interactable entity is exchanged with the underlying component.
/// </summary>
[RequireComponent (typeof(Collider2D))]
public class Interactable: MonoBehaviour
{
    public string dialog = "";
    public TextMesh textMesh;
    public GameObject hint;
    public bool displayKey = true;
    public bool displayHint = true;
    /// <summary>
    /// Set in Awake from GameObjectUtil; PipeRotator uses it as the key for its saved direction in
    /// the area state.
    /// </summary>
    public int Id { get; private set; }

    public Component actingComponent;

    private IAction action;
    private IDynamicInteraction dynamicInteraction;

    private bool inactive = false;
    public bool Inactive { 
        get { return inactive; } 
        // Hides the hint before the flag changes, because OnUnfocus is ignored once the object is
        // inactive; setting an already inactive object leaves the hint as it is.
        set { 
            if (!inactive) {
                OnUnfocus();
            }
            inactive = value; 
        } 
    }

    void Start()
    {
        if (hint != null)
        {
            hint.SetActive(false);
        }
    }

    // To show the text in editor.
    void OnValidate()
    {
        if (!textMesh) {
            return;
        }

        textMesh.text = dialog;
    }

    void Awake()
    {
        Id = GameObjectUtil.GeneratePersistentID(gameObject);
        
        if(!actingComponent) 
        {
            Debug.LogError("Acting component of gameobject '" + gameObject.name + "' not assigned to interactable");
            return;
        }

        action = actingComponent as IAction;

        if (typeof(IDynamicInteraction).IsAssignableFrom(actingComponent.GetType())) {
            dynamicInteraction = actingComponent as IDynamicInteraction;
        }

        if (!textMesh) {
            return;
        }

        ConcatDialog(null);
    }

    public void OnFocus(GameObject interactor)
    {
        if (Inactive) return;
        if (!hint) {
            return;
        }
        
        ConcatDialog(interactor.gameObject);
        if (displayHint) {
            hint.SetActive(true);
        }
    }

    public void OnUnfocus()
    {
        if (Inactive) return;
        if (!hint) {
            return;
        }

        hint.SetActive(false);
    }

    public void SetText(string text)
    {
        dialog = text;
        textMesh.text = dialog;
    }

    public bool OnInteract(GameObject interactor) 
    {
        if (Inactive) return false;
        bool interactionSuccesful = action.Execute(interactor.gameObject);
        ConcatDialog(interactor.gameObject);

        return interactionSuccesful;
    }

    /// <summary>
    /// With dialog empty no space is added, so a door with no dialog reads "[key] Open door", where
    /// the key text comes from InputMapping.
    /// </summary>
    public void ConcatDialog(GameObject interactor = null) {
        string dialogSuffix = "";
        if (dialog.Length > 0) {
            dialogSuffix = " ";
        }
        if (dynamicInteraction != null) {
            dialogSuffix += dynamicInteraction.GetDialogSuffix(interactor);
        }

        if (displayKey) {
            textMesh.text = "[" + InputMapping.Instance.GetInteractionKey() + "] " + dialog + dialogSuffix;
        } else {
            textMesh.text = dialog + dialogSuffix;
        }
    }
}
