/*
 * Declares an empty MonoBehaviour named fpsCounter with no members.
 */
using UnityEngine;

public class fpsCounter : MonoBehaviour
{
}
