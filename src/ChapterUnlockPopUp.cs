/*
 * Declares a pop-up type that adds nothing to PopUp's behavior.
 */
using UnityEngine;

public class ChapterUnlockPopUp : PopUp
{
}
