/*
 * Yarn variable storage that keeps numbers in a dictionary, adding or overwriting by name.
 * ResetToDefaults does nothing, so values last as long as this object.
 */
using System.Collections.Generic;
using UnityEngine;

using Yarn.Unity;

public class VariableStorage : VariableStorageBehaviour
{
    Dictionary<string, string> values = new Dictionary<string, string>();

    Dictionary<string, float> numbers = new Dictionary<string, float>();

    public override void ResetToDefaults()
    {
        // Do nothing
    }

    public override void SetNumber(string variableName, float number)
    {
        if (!numbers.ContainsKey(variableName))
        {
            numbers.Add(variableName, number);
        }
        else
        {
            numbers[variableName] = number;
        }
    }

    public override float GetNumber(string variableName)
    {
        // Try to get this value, and return it if we have it
        if (numbers.ContainsKey(variableName))
        {
            return numbers[variableName];
        }
        else
        {
            Debug.LogError($"[Dialog] Number with a name of '{variableName}' was never assigned!");
        }

        // A name that was never set logs an error and reads as -1.
        return -1;
    }
}
