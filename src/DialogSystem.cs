/*
 * Yarn dialogue UI. RunLine types each line into a Text one character at a time, keeping rich-text
 * tags closed, then waits for an action press. RunOptions builds DialogOption entries, lets
 * navigation move the selection, and passes the confirmed index to Yarn's chooser. InputMaster
 * callbacks set the action flag and navigation value that these coroutines poll. GameState is set
 * to dialogState while lines or options run, and can return to Playing when the dialogue completes
 * and DialogCompleted fires.
 */
using System.Collections;
using System.Collections.Generic;
using Yarn.Unity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Text;

[RequireComponent(typeof(AudioSource))]
public class DialogSystem : DialogueUIBehaviour
{
    
    /// <summary>
    /// Raised from DialogueComplete after the canvas is hidden.
    /// </summary>
    public event OnDialogComplete DialogCompleted;

    [Header("Text Options")]
    public float textSpeed = .025f;
    /// <summary>
    /// When true, lines build up in the text box; when false, it is cleared before each line.
    /// </summary>
    public bool keepText = true;

    [Header("Keybindings")]
    public KeyCode selectNextOptionKey = KeyCode.DownArrow;
    public KeyCode selectPreviousOptionKey = KeyCode.UpArrow;

    [Header("State Settings")]
    public GameState.State dialogState = GameState.State.Dialog;
    public bool switchToPlayingAtEnd = true;

    public GameObject dialogCanvas;
    public Text dialogText;
    public RectTransform dialogOptionTransform;
    public GameObject dialogOptionPrefab;
    public ScrollRect textScrollRect;
    public Text dialogName;
    public Image waitForInputImage;
    public bool allowSkip;

    [Header("Sounds")] 
    public AudioClip typingSound;
    public AudioClip optionSelectSound;
    public AudioClip fadeInSound;
    public AudioClip fadeOutSound;

    private Yarn.OptionChooser chooser;

    List<DialogOption> dialogOptions = new List<DialogOption>();

    /// <summary>
    /// Position in dialogOptions, kept in range by wrapping.
    /// </summary>
    private int selectedOptionIndex;

    private bool action;

    private bool waitingForInput;

    /// <summary>
    /// Last navigation value; negative moves to the next option and positive to the previous one.
    /// </summary>
    private float navigation;

    private CameraFollow cameraFollow;


    private AudioSource audioSource;
    /// <summary>
    /// Hide plays its sound on every call.
    /// </summary>
    private void Hide()
    {
        dialogCanvas.SetActive(false);
        SoundManager.Instance.PlayOneShot("snd_ConversationWindowPopAway");
    }

    private void Show()
    {
        // The popup sound plays only when the canvas was inactive, so repeated Show calls stay
        // silent.
        if (!dialogCanvas.activeSelf)
        {
            dialogCanvas.SetActive(true);
            SoundManager.Instance.PlayOneShot("snd_ConversationWindowPopup");
        }
    }

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // The source stays quiet until RunLine starts the typing sound.
        audioSource.playOnAwake = false;
        audioSource.Stop();
    }

    // This is to read the navigation events.
    InputMaster inputActions;

    /// <summary>
    /// The actions are created here because Awake runs before OnEnable, which enables them.
    /// </summary>
    private void Awake()
    {
        inputActions = new InputMaster();


        inputActions.Menu.Navigation.performed += ctx => navigation = ctx.ReadValue<float>();

        // action is set by a press and used once: by a skip, or to confirm a line or an option.
        // A press that is let go before anything uses it is dropped.
        inputActions.Menu.Action.started += ctx => action = true;

        inputActions.Menu.Action.canceled += ctx => action = false;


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
    /// Needs at least one option, since the first entry is selected at the end. Old option objects
    /// are destroyed in RunOptions, not here.
    /// </summary>
    private void CreateOptions(IList<string> options)
    {
        dialogOptions.Clear();

        selectedOptionIndex = 0;

        for (int i = 0; i < options.Count; i++)
        {
            string option = options[i];
            var opt = Instantiate(dialogOptionPrefab, dialogOptionTransform)
                .GetComponent<DialogOption>();

            // The index matches the option's position in Yarn's list, which is the number passed
            // to the chooser.
            opt.index = i;
            opt.SetTitle(option.Trim());

            dialogOptions.Add(opt);
        }

        dialogOptions[0].Select();
    }

    public void SelectNextOption()
    {
        selectedOptionIndex++;

        // Wraps to the start; with 3 options, index 2 becomes 3 and then 0.
        if (selectedOptionIndex >= dialogOptions.Count)
            selectedOptionIndex -= dialogOptions.Count;

        PlaySelectSound();

        RefreshSelectedOptions();
    }

    public void SelectPrevOption()
    {
        selectedOptionIndex--;

        // Wraps to the end; with 3 options, index 0 becomes -1 and then 2.
        if (selectedOptionIndex < 0)
            selectedOptionIndex += dialogOptions.Count;

        PlaySelectSound();

        RefreshSelectedOptions();
    }

    private void PlaySelectSound()
    {
        audioSource.PlayOneShot(optionSelectSound); 
    }

    private void RefreshSelectedOptions()
    {
        // Refreshes every option so that only the one at selectedOptionIndex looks selected.
        foreach (var dialogOption in dialogOptions)
        {
            if (dialogOption.index == selectedOptionIndex)
                dialogOption.Select();
            else
                dialogOption.Unselect();
        }
    }

    public override IEnumerator RunLine(Yarn.Line line)
    {
        // Setting the state here lets the camera and behaviour controllers react while a line
        // runs.
        GameState.Instance.currentState = dialogState;

        if (!keepText)
        {
            dialogText.text = "";
        }

        //Parse Line to fit formating
        string toWrite = line.text;
        // Square brackets become angle brackets, so a Yarn line can carry Unity rich text;
        // "[b]Hi[/b]" becomes "<b>Hi</b>".
        toWrite = toWrite.Replace('[', '<');
        toWrite = toWrite.Replace(']', '>');

        Show();

        // A positive textSpeed types the line; zero or less writes it all at once.
        if (textSpeed > 0.0f)
        {
            // The builder starts from the current text, so earlier lines kept by keepText remain.
            StringBuilder stringBuilder = new StringBuilder(dialogText.text);

            // readTag is set while copying an opening tag, inTag between an opening and a closing
            // tag, and readEndTag while skipping the closing tag. endTag holds the closing tag
            // that is kept after the visible characters.
            bool readTag = false;
            bool readEndTag = false;
            bool inTag = false;
            string tag = "";
            string curTag = "";
            string endTag = "";
            bool skip = false;

            foreach (var letter in toWrite)
            {
                //sfx while writing
                if (!audioSource.isPlaying)
                {
                    // The typing sound restarts whenever it ends, so it loops for as long as
                    // characters are processed.
                    audioSource.clip = typingSound;
                    audioSource.Play();
                }

                //Check Tag
                if (letter.ToString().Equals("<"))//startTag
                {
                    // A '<' inside a tag is taken as the start of the closing tag, so only one
                    // level of tags is tracked.
                    if (inTag)
                    {
                        readEndTag = true;
                    }
                    else
                    {
                        readTag = true;
                    }

                }

                if (readTag)
                {
                    // Tag characters are copied without a wait and are not shown until the next
                    // visible character.
                    tag += letter.ToString();
                    stringBuilder.Append(letter);

                    if (letter.ToString().Equals(">"))//endStartTag
                    {
                        readTag = false;
                        curTag = tag;
                        curTag = curTag.Replace("<", "");
                        curTag = curTag.Replace(">", "");
                        // The tag name is the text before a space or '='. For example,
                        // "<color=red>" gives "</color>", which is appended at once so the builder
                        // holds "<color=red></color>".
                        curTag = curTag.Split(' ', '=')[0];
                        endTag = "</" + curTag + ">";
                        stringBuilder.Append(endTag);
                        inTag = true;
                    }
                }
                else if (readEndTag)
                {
                    // The closing tag from the source line is dropped, because the copy added at
                    // the opening tag already closes it.
                    if (letter.ToString().Equals(">"))//endEndTag
                    {
                        readEndTag = false;
                        tag = "";
                        endTag = "";
                        inTag = false;
                    }
                }
                else
                {
                    if (inTag)
                    {
                        // Takes off the trailing closing tag, adds the character, and puts the tag
                        // back; "<b>H</b>" plus 'i' becomes "<b>Hi</b>".
                        stringBuilder.Remove(stringBuilder.Length - endTag.Length, endTag.Length);
                    }

                    stringBuilder.Append(letter);

                    if (inTag)
                    {
                        stringBuilder.Append(endTag);
                    }

                    dialogText.text = stringBuilder.ToString();

                    // After a skip, the rest of the line is written with no waits, within the same
                    // frame.
                    if (!skip)
                    {
                        yield return new WaitForSeconds(textSpeed);
                    }
                    // Without allowSkip, a press during typing is not used here; if it is still
                    // held when typing ends, it confirms the line at once.
                    if (action && allowSkip)
                    {
                        skip = true;
                        action = false;
                    }
                }


            }
        }
        else
        {
            // Instant mode appends the whole line, tags included.
            dialogText.text += toWrite;
        }

        // Each line ends with a newline, so the next one starts on its own line.
        dialogText.text += "\n";

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        // The input indicator blinks alongside this coroutine until waitingForInput is cleared.
        StartCoroutine(WaitForInput());

        // A press used by the skip does not confirm the line; that takes a new press.
        while (!action)
        {
            yield return null;
        }

        // The press is used up so it cannot also confirm the next line or option.
        action = false;
        // Ends the blink loop, which then hides the image within 0.3 seconds.
        waitingForInput = false;
    }


    public override IEnumerator RunOptions(Yarn.Options optionsCollection, Yarn.OptionChooser optionChooser)
    {
        GameState.Instance.currentState = dialogState;
        chooser = optionChooser;

        CreateOptions(optionsCollection.options);
        Show();

        // A press started and released during this half second is dropped, because canceled clears
        // action.
        yield return new WaitForSeconds(0.5f);

        // Polls each frame; OptionInteraction waits 0.2 seconds after each move, so holding a
        // direction repeats at that rate.
        while (!action)
        {
            yield return OptionInteraction();
        }
        action = false;


        for (int i = 0; i < dialogOptions.Count; i++)
        {
            Destroy(dialogOptions[i].gameObject);
        }

        // The chosen option is added to the text history in bold with a "> " marker.
        string text = optionsCollection.options[selectedOptionIndex];
        dialogText.text += "\n<b>> " + text.Trim() + "</b>\n\n";

        // Yarn is told the chosen index only after the options are removed and the history is
        // updated.
        chooser(selectedOptionIndex);


    }

    private void FixedUpdate()
    {
        if (textScrollRect == null)
            return;

        // 0 is the bottom of a ScrollRect, so the view stays pinned to the newest text.
        if (textScrollRect.verticalNormalizedPosition > 0)
            textScrollRect.verticalNormalizedPosition = 0;

    }

    IEnumerator OptionInteraction()
    {
        // Negative navigation moves down the list and positive moves up.
        if (navigation < 0)
        {
            SelectNextOption();

            yield return new WaitForSeconds(0.2f);
        }

        if (navigation > 0)
        {
            SelectPrevOption();

            yield return new WaitForSeconds(0.2f);
        }

        yield return null;
    }

    /// <summary>
    /// Commands only show the canvas and log their text here.
    /// </summary>
    public override IEnumerator RunCommand(Yarn.Command command)
    {
        Show();
        Debug.Log("[COMMAND] " + command.text);

        return null;
    }

    public override IEnumerator DialogueStarted()
    {
        Show();

        return base.DialogueStarted();
    }

    /// <summary>
    /// Clears the text, returns to Playing if set, hides the canvas, and only then raises
    /// DialogCompleted.
    /// </summary>
    public override IEnumerator DialogueComplete()
    {
        dialogText.text = "";

        if (switchToPlayingAtEnd)
            GameState.Instance.currentState = GameState.State.Playing;

        Hide();
        
        DialogCompleted?.Invoke();

        return base.DialogueComplete();
    }

    private IEnumerator WaitForInput()
    {
        // With no image assigned, this ends at once and waitingForInput stays false.
        if (waitForInputImage != null)
        {
            waitingForInput = true;

            while (waitingForInput)
            {
                // Toggles the indicator every 0.3 seconds.
                waitForInputImage.enabled = !waitForInputImage.enabled;

                yield return new WaitForSeconds(.3f);
            }

            waitForInputImage.enabled = false;
        }
    }
}
