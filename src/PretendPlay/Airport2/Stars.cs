using UnityEngine;

namespace PretendPlay.Airport2
{
    /// <summary>
    /// The night sky's stars of the day and night switch.
    /// </summary>
    public class Stars : MonoBehaviour
    {
    }
}
