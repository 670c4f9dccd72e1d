using UnityEngine;

namespace Core {
    public class SleepPoint : MonoBehaviour
    {
        public Vector2 sleepPoint;

        /// <summary>
        /// Draws a red cross at sleepPoint relative to the transform, 2 units wide and 1 tall. It
        /// is shifted 0.1 toward negative z.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Vector3 v3Start;
            Vector3 v3End;

            v3Start = v3End = transform.position + (Vector3)sleepPoint;
            v3Start.x--;
            v3Start.z -= 0.1f;
            v3End.x++;
            v3End.z -= 0.1f;

            Gizmos.DrawLine(v3Start, v3End);

            v3Start = v3End = transform.position + (Vector3)sleepPoint;
            v3Start.y += 0.5f;
            v3Start.z -= 0.1f;
            v3End.y -= 0.5f;
            v3End.z -= 0.1f;

            Gizmos.DrawLine(v3Start, v3End);
        }
    }
}
