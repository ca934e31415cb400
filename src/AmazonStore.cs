/*
 * Store component that adds nothing to InAppStore and uses its defaults unchanged.
 */
using UnityEngine;

public class AmazonStore : InAppStore
{
}
