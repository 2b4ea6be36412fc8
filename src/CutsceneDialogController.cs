/*
 * Runs a cutscene in this order: Start copies the text options onto the shared
 * CutsceneDialogSystem and launches StartDialog. After the delay, StartDialog starts the music and
 * the Yarn dialog. The DialogCompleted event, or noDialog directly, leads to FadeMusicOut, which
 * then calls ChangeScene. ChangeScene hands transitionInfo to SceneTransition with the player
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class CutsceneDialogController : MonoBehaviour
{
    [Header("Dialog")]
    public TextAsset yarnDialogFile;
    public string yarnStartNode = "Start";
    public float delay = 0;
    public bool noDialog;

    [Header("Text Options")]
    public float textSpeed = 0.025f;
    public bool allowSkip;
    public bool keepText;

    [Header("Music")]
    public AudioClip backgroundMusic;

    [Header("After Dialog")]
    public SceneTransitionInfo transitionInfo;
    
    private bool dialogStarted;
    private CutsceneDialogSystem dialogSystem;

    private AudioSource audioSource;
    
    private void Start()
    {
        audioSource = GetComponent<AudioSource>();

        dialogSystem = FindObjectOfType<CutsceneDialogSystem>();
        // These values are written onto the shared DialogSystem component and stay there after
        // this cutscene.
        dialogSystem.dialogSystem.textSpeed = textSpeed;
        dialogSystem.dialogSystem.allowSkip = allowSkip;
        dialogSystem.dialogSystem.keepText = keepText;

        if (dialogSystem.dialogueRunner != null)
        {
            StartCoroutine(StartDialog());
        }
        else
        {
            Debug.LogError("[DialogStarter] No DialogueRunner was found!");
        }
    }

    private IEnumerator StartDialog()
    {
        // dialogStarted keeps the dialog and music from starting a second time.
        if (!dialogStarted)
        {
            yield return new WaitForSeconds(delay);

            audioSource.clip = backgroundMusic;
            audioSource.Play();

            dialogStarted = true;

            // Dialog runs only when a runner and a script exist and noDialog is off.
            if (dialogSystem.dialogueRunner != null && yarnDialogFile != null && !noDialog)
            {
                dialogSystem.dialogueRunner.Clear();
                dialogSystem.dialogueRunner.AddScript(yarnDialogFile);
                // The handler is subscribed before the dialog starts so that completion is caught,
                // and it unsubscribes itself when it runs.
                dialogSystem.dialogSystem.DialogCompleted += DialogSystem_DialogCompleted;
                if (yarnStartNode == string.Empty)
                {
                    dialogSystem.dialogueRunner.StartDialogue("Start");
                }
                else
                {
                    dialogSystem.dialogueRunner.StartDialogue(yarnStartNode);
                }
            }

            if (noDialog)
            {
                // noDialog goes straight to the music fade and scene change. The handler's -= on
                // an unsubscribed delegate does nothing.
                DialogSystem_DialogCompleted();
            }

        }
    }

    private void DialogSystem_DialogCompleted()
    {
        StartCoroutine(FadeMusicOut());
        dialogSystem.dialogSystem.DialogCompleted -= DialogSystem_DialogCompleted;
    }

    private IEnumerator FadeMusicOut()
    {
        float startingVolume = audioSource.volume;
        // Lowers the volume by 0.1 every 0.1 seconds, so a full volume of 1 fades in about ten
        // steps, or one second.
        while (audioSource.volume > 0)
        {
            audioSource.volume -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        audioSource.Stop();
        // The starting volume is put back after stopping, so the AudioSource is not left silent
        // for later use.
        audioSource.volume = startingVolume;

        ChangeScene();
    }

    private void ChangeScene()
    {
        // Needs an object tagged Player; without one, the error is logged and no transition
        // starts.
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (player == null)
        {
            Debug.LogError("No Player found! Maybe the \"Static\"-Scene wasn't loaded before");
            return;
        }

        SceneTransition.Instance.Ready(transitionInfo);
        SceneTransition.Instance.StartTransition(player);
    }
}
