/*
 * An empty PropertyAttribute subclass that carries no data or logic.
 */
using UnityEngine;

namespace Library.Attributes
{
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
