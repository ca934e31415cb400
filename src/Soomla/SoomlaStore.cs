/*
 * Store component in the Soomla.Example namespace that uses InAppStore's defaults unchanged.
 */
using UnityEngine;

namespace Soomla
{
    namespace Example
    {
        public class SoomlaStore : InAppStore
        {
        }
    }
}
