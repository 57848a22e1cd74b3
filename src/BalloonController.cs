/*
 * Moves its object up one unit every frame and destroys it on the 31st Update.
 */
using UnityEngine;

namespace Solleren
{
    public class BalloonController : MonoBehaviour
    {
        int count;

        void Start()
        {

        }

        void Update()
        {
            count++;

            transform.Translate(0, 1, 0);
            if (count > 30)
            {
                Destroy(gameObject);
            }
        }
    }
}
