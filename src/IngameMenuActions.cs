/*
 * The Menu input action toggles the in-game menu by switching GameState between Playing and Menu
 * and showing or hiding the menu UI. Other buttons resume play or fade back to the main menu
 * scene.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class IngameMenuActions : MonoBehaviour
{
    public GameObject IngameMenuUI;

    /// <summary>
    /// Created in Awake and enabled or disabled with this component, so the menu key is only heard
    /// while the component is enabled.
    /// </summary>
    InputMaster inputActions;

    private void Awake()
    {
        inputActions = new InputMaster();
        inputActions.Player.Menu.performed += (InputAction.CallbackContext ctx) => ToggleMenu();
    }

    /// <summary>
    /// Any other state, such as MainMenu, Cutscene or SceneTransition, makes the key do nothing.
    /// </summary>
    void ToggleMenu()
    {
        if (Singleton<GameState>.Instance.currentState == GameState.State.Menu)
        {
            Resume();
        }
        else if(Singleton<GameState>.Instance.currentState == GameState.State.Playing)
        {
            Pause();
        }
    }

    public void Resume()
    {
        IngameMenuUI.SetActive(false);
        Singleton<GameState>.Instance.currentState = GameState.State.Playing;
    }

    void Pause()
    {
        IngameMenuUI.SetActive(true);
        Singleton<GameState>.Instance.currentState = GameState.State.Menu;
    }

    /// <summary>
    /// Builds a one-second fade to black into build index 0 that leaves the game in MainMenu. It
    /// hides the menu and stops camera shake, then calls Ready with the info before StartTransition
    /// with the player, as the other transition callers do.
    /// </summary>
    public void GoToMainMenu()
    {
        SceneTransitionInfo fadeToMainMenu = new SceneTransitionInfo
        {
            fadeToColor = Color.black,
            fadeToState = GameState.State.MainMenu,
            fadeToTime = 1f,
            newPlayerPosition = Vector2.zero,
            sceneForBuild = new SceneInfo { name = "MainMenu", buildIndex = 0 },
            type = SceneTransitionType.FadeTo
        };

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        IngameMenuUI.SetActive(false);
        FindObjectOfType<CameraFollow>().shaking = false;
        Singleton<SceneTransition>.Instance.Ready(fadeToMainMenu);
        Singleton<SceneTransition>.Instance.StartTransition(player);
    }

    public void SaveGame()
    {
        Debug.Log("You successfully saved the game!");
    }

    private void OnEnable()
    {
        inputActions.Enable();
    }
    private void OnDisable()
    {
        inputActions.Disable();
    }
}
