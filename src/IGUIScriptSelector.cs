/*
 * Lets a GUI pick a script; the chosen method name returns through ref.
 */
using UnityEngine;

public interface IGUIScriptSelector
{
    MonoBehaviour DrawScriptSelection(MonoBehaviour script, ref string method);
}
