/*
 * An empty MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;
using Core.Systems;
using Core.Enitites;

namespace Core
{
    public class DebugBehaviour : MonoBehaviour
    {
    }
}
