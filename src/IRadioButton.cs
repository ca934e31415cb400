/*
 * Minimal radio button contract: a settable Value and a name.
 */
using UnityEngine;

public interface IRadioButton
{
    bool Value { get; set; }
    string name { get; set; }
}
