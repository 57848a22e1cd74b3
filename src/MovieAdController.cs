/*
 * Logs a debug message whenever the movie-ad item object is enabled.
 */
using UnityEngine;

namespace Solleren
{
    public class MovieAdController : MonoBehaviour
    {
        void OnEnable(){
            Debug.Log("Movie-Ad-Item is OnEnable");
        }
    }
}
