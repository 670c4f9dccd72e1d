/*
 * Holds the string names of two layers, one interactable and one touchable.
 */
using UnityEngine;

namespace Core
{
    public class Layer
    {
        public const string INTERACTABLE_8 = "Layer_8";
        public const string TOUCHABLE_9 = "Layer_9";
    }
}
