/*
 * Field attribute holding help text and a MessageType, Info by default, for a property drawer to
 * read.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true)]
public class HelpAttribute : PropertyAttribute
{
  public readonly string text;
  public readonly MessageType type;

  public HelpAttribute(string text, MessageType type = MessageType.Info)
  {
    this.text = text;
    this.type = type;
  }
}
