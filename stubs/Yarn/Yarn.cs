// Stand-in for Yarn Spinner, written for this project: the types the game's dialogue scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yarn
{
    /// <summary>A line of dialogue to show.</summary>
    public class Line
    {
        public string text;
    }

    /// <summary>The labels of an option group, in script order.</summary>
    public class Options
    {
        public IList<string> options;
    }

    /// <summary>Called by the UI with the index of the option the player picked.</summary>
    public delegate void OptionChooser(int selectedOptionIndex);

    /// <summary>A command that no [YarnCommand] method handled; text is without the &lt;&lt; &gt;&gt;.</summary>
    public class Command
    {
        public string text;
    }
}

namespace Yarn.Unity
{
    /// <summary>Shows what the DialogueRunner produces. A null coroutine counts as done.</summary>
    public abstract class DialogueUIBehaviour : MonoBehaviour
    {
        public abstract IEnumerator RunLine(Line line);
        public abstract IEnumerator RunOptions(Options optionsCollection, OptionChooser optionChooser);
        public abstract IEnumerator RunCommand(Command command);
        public virtual IEnumerator DialogueStarted() { return null; }
        public virtual IEnumerator DialogueComplete() { return null; }
    }

    /// <summary>Where <c>&lt;&lt;set&gt;&gt;</c> writes and conditions read variables such as "$visited".</summary>
    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        public abstract void ResetToDefaults();
        public abstract void SetNumber(string variableName, float number);
        public abstract float GetNumber(string variableName);
    }

    /// <summary>
    /// Marks a component method as the handler of <c>&lt;&lt;commandString objectName args…&gt;&gt;</c>.
    /// The method takes a string[] (the args) or a string (the args joined with spaces).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class YarnCommandAttribute : Attribute
    {
        public string commandString;

        public YarnCommandAttribute(string commandString)
        {
            this.commandString = commandString;
        }
    }
}
