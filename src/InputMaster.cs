/*
 * Builds the game's input actions in code, with their keyboard and gamepad bindings, in a Player
 * set for walking and interacting and a Menu set for navigating and confirming. Each set creates
 * its actions and bindings in its constructor, so they exist as soon as an InputMaster does, but
 * no action responds until it is enabled. Enable and Disable on InputMaster switch both sets,
 * while each set's own Enable and Disable switch only its actions.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the class Unity generates from them: the Player map for walking
/// around and the Menu map for menus and dialogs.
/// </summary>
public class InputMaster
{
    public PlayerActions Player { get; } = new PlayerActions();
    public MenuActions Menu { get; } = new MenuActions();

    public void Enable()
    {
        Player.Enable();
        Menu.Enable();
    }

    public void Disable()
    {
        Player.Disable();
        Menu.Disable();
    }

    public class PlayerActions
    {
        public InputAction Move { get; } = new InputAction("Move", InputActionType.PassThrough);
        public InputAction Interact { get; } = new InputAction("Interact", InputActionType.Button);
        public InputAction Drop { get; } = new InputAction("Drop", InputActionType.Button);
        public InputAction Menu { get; } = new InputAction("Menu", InputActionType.Button);
        public InputAction DebugCollision { get; } = new InputAction("DebugCollision", InputActionType.Button);

        public PlayerActions()
        {
            // Two 2D composites let both WASD and the arrow keys move, with the left stick as a
            // third source.
            Move.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
            Move.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/upArrow")
                .With("Down", "<Keyboard>/downArrow")
                .With("Left", "<Keyboard>/leftArrow")
                .With("Right", "<Keyboard>/rightArrow");
            Move.AddBinding("<Gamepad>/leftStick");
            Interact.AddBinding("<Keyboard>/e");
            Interact.AddBinding("<Gamepad>/buttonSouth");
            Drop.AddBinding("<Keyboard>/q");
            Drop.AddBinding("<Gamepad>/buttonEast");
            Menu.AddBinding("<Keyboard>/escape");
            Menu.AddBinding("<Gamepad>/start");
            DebugCollision.AddBinding("<Keyboard>/c");
        }

        /// <summary>
        /// Reads only Move, which stands for the whole set as long as its actions are switched only
        /// through this set's Enable and Disable.
        /// </summary>
        public bool enabled => Move.enabled;

        public void Enable()
        {
            Move.Enable();
            Interact.Enable();
            Drop.Enable();
            Menu.Enable();
            DebugCollision.Enable();
        }

        public void Disable()
        {
            Move.Disable();
            Interact.Disable();
            Drop.Disable();
            Menu.Disable();
            DebugCollision.Disable();
        }
    }

    public class MenuActions
    {
        public InputAction Navigation { get; } = new InputAction("Navigation", InputActionType.PassThrough);
        public InputAction Action { get; } = new InputAction("Action", InputActionType.Button);

        public MenuActions()
        {
            // Up and w push the axis positive, down and s negative. The same keys also drive
            // Player.Move while both sets are enabled.
            Navigation.AddCompositeBinding("1DAxis")
                .With("Positive", "<Keyboard>/upArrow")
                .With("Positive", "<Keyboard>/w")
                .With("Negative", "<Keyboard>/downArrow")
                .With("Negative", "<Keyboard>/s");
            // The gamepad's south button also triggers Player.Interact, so with both sets enabled
            // one press reaches both actions.
            Action.AddBinding("<Keyboard>/enter");
            Action.AddBinding("<Keyboard>/space");
            Action.AddBinding("<Gamepad>/buttonSouth");
        }

        public bool enabled => Navigation.enabled;

        public void Enable()
        {
            Navigation.Enable();
            Action.Enable();
        }

        public void Disable()
        {
            Navigation.Disable();
            Action.Disable();
        }
    }
}
