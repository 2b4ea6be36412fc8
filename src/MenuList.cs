/*
 * Menu driven by input actions. The last Navigation value moves the selection with auto-repeat,
 * wrapping at both ends. The Action input plays a sound and invokes the selected item, and
 * RefreshItems marks exactly one item as selected.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MenuList : MonoBehaviour
{
    public float switchDelay = 0.2f;
    public string selectedPrefix = "►";

    public MenuListItem[] items;

    float vertical;

    float switchDelayCounter;
    int selectedIndex;

    InputMaster inputActions;

    private void Start()
    {
        RefreshItems();
    }

    void Awake()
    {
        inputActions = new InputMaster();
        // Stores the last value reported; Update steps while it is not zero.
        inputActions.Menu.Navigation.performed += (InputAction.CallbackContext ctx) => vertical = ctx.ReadValue<float>();
        inputActions.Menu.Action.performed += (InputAction.CallbackContext ctx) => Submit();
    }

    private void OnEnable()
    {
        inputActions.Enable();
    }

    private void OnDisable()
    {
        inputActions.Disable();
    }

    /// <summary>
    /// The counter resets to 0 whenever input is neutral, so a fresh press steps at once and then
    /// every switchDelay. Holding for 0.5 s with delay 0.2 steps at about 0, 0.2 and 0.4 s.
    /// </summary>
    private void Update()
    {
        if(vertical == 0)
        {
            switchDelayCounter = 0;
            return;
        }

        switchDelayCounter -= Time.deltaTime;
        if(switchDelayCounter <= 0)
        {
            switchDelayCounter += switchDelay;
            // Positive values move to the previous item and negative ones to the next.
            if(vertical > 0)
            {
                SelectPreviousItem();
            } else
            {
                SelectNextItem();
            }
        }
    }

    void Submit()
    {
        Singleton<SoundManager>.Instance.PlayOneShot("snd_ButtonPress");
        items[selectedIndex].Invoke();
    }

    void SelectPreviousItem()
    {
        selectedIndex--;
        // Wraps to the end, so from 0 with 4 items it goes to 3.
        if(selectedIndex < 0) 
        {
            selectedIndex += items.Length;
        }
        Singleton<SoundManager>.Instance.PlayOneShot("snd_ChooseAnswer");
        RefreshItems();
    }

    void SelectNextItem()
    {
        selectedIndex++;
        // Wraps from the last item back to 0.
        if(selectedIndex >= items.Length)
        {
            selectedIndex -= items.Length;
        }
        Singleton<SoundManager>.Instance.PlayOneShot("snd_ChooseAnswer");
        RefreshItems();
    }

    void RefreshItems()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if(selectedIndex == i)
            {
                items[i].Select();
            } else
            {
                items[i].Deselect();
            }
        }
    }
}
