// Stand-in for Yarn Spinner, written for this project: parses Yarn 0.9-style script text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Yarn
{
    internal enum StatementKind { Line, Option, Jump, Set, If, Stop, Command }

    /// <summary>One statement of a node body.</summary>
    internal class Statement
    {
        public StatementKind kind;
        public string text;   // line text, option label, command text, or the variable of a set
        public string target; // node of an option or jump, or the expression of a set
        public List<(string condition, List<Statement> body)> branches; // if: in order, else has no condition
    }

    internal class Node
    {
        public string title;
        public List<Statement> body = new List<Statement>();
    }

    /// <summary>
    /// Reads nodes (<c>title: Name</c>, other headers ignored, <c>---</c>, body, <c>===</c>). Body lines
    /// are text, <c>[[Label|Node]]</c> options, <c>[[Node]]</c> jumps or <c>&lt;&lt;…&gt;&gt;</c>
    /// statements (set, if/elseif/else/endif, stop, or a command). Problems are logged, never thrown.
    /// </summary>
    internal static class Script
    {
        static readonly Regex Link = new Regex(@"\[\[(.*?)\]\]");
        static readonly Regex Code = new Regex(@"<<(.*?)>>");
        static readonly Regex Set = new Regex(@"^set\s+(\$\w+)\s*(?:to|=)\s*(.+)$");

        public static List<Node> Parse(string text)
        {
            var nodes = new List<Node>();
            var open = new Stack<Statement>();
            string title = null;
            Node node = null;
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (node == null)
                {
                    if (line.StartsWith("title:"))
                        title = line.Substring(6).Trim();
                    else if (line == "---")
                        node = new Node { title = title };
                    continue;
                }
                // This stub reads no shortcut options: a line starting with -> stays plain text,
                // and {…} inline expressions in a line are not filled in. Yarn Spinner handles
                // both.
                if (line == "===")
                {
                    Close(nodes, node, open);
                    node = null;
                    title = null;
                }
                else if (line.Length == 0 || line.StartsWith("//"))
                    continue;
                else if (line.StartsWith("[["))
                    foreach (Match m in Link.Matches(line))
                        Current(node, open).Add(ParseLink(m.Groups[1].Value));
                else if (line.StartsWith("<<"))
                    foreach (Match m in Code.Matches(line))
                        ParseCode(m.Groups[1].Value.Trim(), node, open);
                else
                    Current(node, open).Add(new Statement { kind = StatementKind.Line, text = line });
            }
            if (node != null)
                Close(nodes, node, open);
            return nodes;
        }

        static void Close(List<Node> nodes, Node node, Stack<Statement> open)
        {
            if (open.Count > 0)
                Debug.LogError($"[Yarn] Node '{node.title}' has an <<if>> without <<endif>>.");
            open.Clear();
            if (string.IsNullOrEmpty(node.title))
                Debug.LogError("[Yarn] A node without a title is ignored.");
            else
                nodes.Add(node);
        }

        static List<Statement> Current(Node node, Stack<Statement> open)
        {
            return open.Count == 0 ? node.body : open.Peek().branches[^1].body;
        }

        static Statement ParseLink(string link)
        {
            int bar = link.LastIndexOf('|');
            if (bar < 0)
                return new Statement { kind = StatementKind.Jump, target = link.Trim() };
            return new Statement
            {
                kind = StatementKind.Option,
                text = link.Substring(0, bar).Trim(),
                target = link.Substring(bar + 1).Trim(),
            };
        }

        static void ParseCode(string code, Node node, Stack<Statement> open)
        {
            var word = code.Split(' ', '\t')[0];
            var rest = code.Substring(word.Length).Trim();
            switch (word)
            {
                case "if":
                    var branch = new Statement { kind = StatementKind.If, branches = new() { (rest, new List<Statement>()) } };
                    Current(node, open).Add(branch);
                    open.Push(branch);
                    break;
                case "elseif":
                case "else":
                    if (open.Count == 0)
                        Debug.LogError($"[Yarn] <<{code}>> without <<if>> in node '{node.title}'.");
                    else
                        open.Peek().branches.Add((word == "else" ? null : rest, new List<Statement>()));
                    break;
                case "endif":
                    if (open.Count == 0)
                        Debug.LogError($"[Yarn] <<endif>> without <<if>> in node '{node.title}'.");
                    else
                        open.Pop();
                    break;
                case "stop":
                    Current(node, open).Add(new Statement { kind = StatementKind.Stop });
                    break;
                case "set":
                    var m = Set.Match(code);
                    if (!m.Success)
                        Debug.LogError($"[Yarn] Cannot read <<{code}>> in node '{node.title}'.");
                    else
                        Current(node, open).Add(new Statement { kind = StatementKind.Set, text = m.Groups[1].Value, target = m.Groups[2].Value });
                    break;
                default:
                    Current(node, open).Add(new Statement { kind = StatementKind.Command, text = code });
                    break;
            }
        }
    }

    /// <summary>
    /// Evaluates numeric expressions: numbers, true/false, $variables, + and -, comparisons
    /// (== is eq, != neq, &lt; lt, &gt; gt, &lt;= lte, &gt;= gte) joined by and/&amp;&amp; or/||.
    /// Truth is 1, falsehood 0. Malformed input throws.
    /// </summary>
    internal class Expression
    {
        /// <summary>
        /// Quoted strings, function calls and *, / and % are not tokenised in this stub, unlike
        /// Yarn Spinner, whose expressions support all of them.
        /// </summary>
        static readonly Regex Token = new Regex(@"\$\w+|\d+(?:\.\d+)?|==|!=|<=|>=|&&|\|\||[-+<>]|\w+");

        readonly List<string> tokens = new List<string>();
        readonly Func<string, float> variable;
        int pos;

        public static float Evaluate(string text, Func<string, float> variable)
        {
            var e = new Expression(variable);
            foreach (Match m in Token.Matches(text))
                e.tokens.Add(m.Value);
            var value = e.Logic();
            if (e.pos != e.tokens.Count)
                throw new FormatException($"unexpected '{e.tokens[e.pos]}'");
            return value;
        }

        Expression(Func<string, float> variable) => this.variable = variable;

        string Peek => pos < tokens.Count ? tokens[pos] : null;

        bool Accept(params string[] words) => Peek != null && Array.IndexOf(words, Peek) >= 0 && ++pos > 0;

        static float Truth(bool b) => b ? 1 : 0;

        /// <summary>Comparisons joined left to right by and/or, without precedence.</summary>
        float Logic()
        {
            var v = Compare();
            while (true)
            {
                if (Accept("and", "&&")) v = Truth(Compare() != 0 & v != 0);
                else if (Accept("or", "||")) v = Truth(Compare() != 0 | v != 0);
                else return v;
            }
        }

        float Compare()
        {
            var v = Sum();
            if (Accept("==", "is", "eq")) return Truth(v == Sum());
            if (Accept("!=", "neq")) return Truth(v != Sum());
            if (Accept("<=", "lte")) return Truth(v <= Sum());
            if (Accept(">=", "gte")) return Truth(v >= Sum());
            if (Accept("<", "lt")) return Truth(v < Sum());
            if (Accept(">", "gt")) return Truth(v > Sum());
            return v;
        }

        float Sum()
        {
            var v = Value();
            while (Peek == "+" || Peek == "-")
                v = tokens[pos++] == "+" ? v + Value() : v - Value();
            return v;
        }

        float Value()
        {
            if (Accept("-")) return -Value();
            var token = Peek ?? throw new FormatException("missing value");
            pos++;
            if (token.StartsWith("$")) return variable(token);
            if (token == "true") return 1;
            if (token == "false") return 0;
            return float.Parse(token, CultureInfo.InvariantCulture);
        }
    }
}
