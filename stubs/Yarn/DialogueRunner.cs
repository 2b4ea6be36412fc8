// Stand-in for Yarn Spinner, written for this project: runs loaded nodes through the dialogue UI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// Holds the nodes of the added scripts and runs one dialogue at a time as a coroutine, sending
    /// lines, option groups and unhandled commands to <see cref="dialogueUI"/>. Script errors are
    /// logged with Debug.LogError and never thrown.
    /// </summary>
    public class DialogueRunner : MonoBehaviour
    {
        public DialogueUIBehaviour dialogueUI;
        public VariableStorageBehaviour variableStorage;
        public string startNode = "Start";

        public bool isDialogueRunning { get; private set; }

        const BindingFlags CommandFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        readonly Dictionary<string, Node> nodes = new Dictionary<string, Node>();

        /// <summary>Adds the nodes of a script; a node whose name is already loaded is ignored.</summary>
        public void AddScript(TextAsset asset)
        {
            if (asset == null)
            {
                Debug.LogError("[Yarn] AddScript was given no script.");
                return;
            }
            foreach (var node in Script.Parse(asset.text ?? ""))
            {
                if (!nodes.TryAdd(node.title, node))
                    Debug.LogError($"[Yarn] Node '{node.title}' is already loaded; the one in '{asset.name}' is ignored.");
            }
        }

        /// <summary>Forgets all loaded nodes.</summary>
        public void Clear()
        {
            nodes.Clear();
        }

        public void StartDialogue()
        {
            StartDialogue(startNode);
        }

        /// <summary>Starts at the given node; an unknown node or a running dialogue only logs an error.</summary>
        public void StartDialogue(string node)
        {
            if (isDialogueRunning)
            {
                Debug.LogError($"[Yarn] A dialogue is already running; '{node}' is not started.");
                return;
            }
            if (dialogueUI == null)
            {
                Debug.LogError("[Yarn] The DialogueRunner has no dialogueUI.");
                return;
            }
            var start = Find(node);
            if (start == null)
                return;
            isDialogueRunning = true;
            StartCoroutine(Run(start));
        }

        Node Find(string name)
        {
            if (name != null && nodes.TryGetValue(name, out var node))
                return node;
            Debug.LogError($"[Yarn] No node named '{name}' is loaded.");
            return null;
        }

        IEnumerator Run(Node node)
        {
            IEnumerator step;
            if ((step = dialogueUI.DialogueStarted()) != null)
                yield return step;
            while (node != null)
            {
                var options = new List<Statement>();
                Node next = null;
                bool stop = false;
                // The statement lists being walked: the node body, then the bodies of entered ifs.
                var open = new Stack<IEnumerator<Statement>>();
                open.Push(node.body.GetEnumerator());
                while (open.Count > 0 && next == null && !stop)
                {
                    if (!open.Peek().MoveNext())
                    {
                        open.Pop();
                        continue;
                    }
                    var s = open.Peek().Current;
                    switch (s.kind)
                    {
                        case StatementKind.Line:
                            if ((step = dialogueUI.RunLine(new Line { text = s.text })) != null)
                                yield return step;
                            break;
                        case StatementKind.Option:
                            options.Add(s);
                            break;
                        case StatementKind.Jump:
                            next = Find(s.target);
                            stop = next == null;
                            break;
                        case StatementKind.Set:
                            if (variableStorage == null)
                                Debug.LogError($"[Yarn] No variableStorage to set {s.text}.");
                            else
                                variableStorage.SetNumber(s.text, Evaluate(s.target));
                            break;
                        case StatementKind.If:
                            var taken = s.branches.FirstOrDefault(b => b.condition == null || Evaluate(b.condition) != 0);
                            if (taken.body != null)
                                open.Push(taken.body.GetEnumerator());
                            break;
                        case StatementKind.Stop:
                            stop = true;
                            break;
                        case StatementKind.Command:
                            if ((step = RunCommand(s.text)) != null)
                                yield return step;
                            break;
                    }
                }
                if (stop)
                    break;
                if (next == null && options.Count > 0)
                {
                    int chosen = -1;
                    var labels = options.Select(o => o.text).ToList();
                    if ((step = dialogueUI.RunOptions(new Options { options = labels }, i => chosen = i)) != null)
                        yield return step;
                    if (chosen >= 0 && chosen < options.Count)
                        next = Find(options[chosen].target);
                    else
                        Debug.LogError($"[Yarn] No valid option was chosen in node '{node.title}'.");
                }
                node = next;
            }
            // Cleared before DialogueComplete so its listeners can start the next dialogue.
            isDialogueRunning = false;
            if ((step = dialogueUI.DialogueComplete()) != null)
                yield return step;
        }

        /// <summary>
        /// <c>name objectName args…</c>: calls the first [YarnCommand("name")] method found on the
        /// components of the named object, else passes the command to the UI.
        /// </summary>
        IEnumerator RunCommand(string text)
        {
            var words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var target = words.Length > 1 ? GameObject.Find(words[1]) : null;
            if (target == null)
                return dialogueUI.RunCommand(new Command { text = text });
            foreach (var component in target.GetComponents<Component>())
            {
                var method = component.GetType().GetMethods(CommandFlags).FirstOrDefault(m =>
                    m.GetCustomAttributes<YarnCommandAttribute>(true).Any(a => a.commandString == words[0]));
                if (method == null)
                    continue;
                var args = words.Skip(2).ToArray();
                var parameters = method.GetParameters();
                object[] values = parameters.Length == 0 ? null
                    : parameters[0].ParameterType == typeof(string[]) ? new object[] { args }
                    : new object[] { string.Join(" ", args) };
                try
                {
                    return method.Invoke(component, values) as IEnumerator;
                }
                catch (Exception e)
                {
                    Debug.LogError($"[Yarn] Command <<{text}>> failed: {(e as TargetInvocationException)?.InnerException ?? e}");
                    return null;
                }
            }
            return dialogueUI.RunCommand(new Command { text = text });
        }

        float Evaluate(string expression)
        {
            try
            {
                // Here a malformed expression is found only when it runs, and it logs and counts
                // as 0. Yarn Spinner compiles scripts when they are loaded, so such errors show up
                // there instead.
                return Expression.Evaluate(expression, name => variableStorage.GetNumber(name));
            }
            catch (Exception e)
            {
                Debug.LogError($"[Yarn] Cannot evaluate '{expression}': {e.Message}");
                return 0;
            }
        }
    }
}
