/*
 * Captures the screen to a PNG under persistentDataPath and waits frame by frame until the file
 * exists. It then builds a screen-sized texture and sprite and puts the sprite in the Image
 * reached through child 1, then child 0 twice. The file name comes from a static field shared by
 * all instances.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;

namespace Solleren
{
    /// <summary>
    /// When created during the screenshot event, this fills the share dialog image with a screenshot.
    /// </summary>
    public class DialogController : MonoBehaviour
    {
        static string screenShotFileName = "screenshot.png";

        void Awake()
        {
            if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.SCREEN_SHOT)
            {
                StartCoroutine(TakePicture());
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        IEnumerator TakePicture()
        {
            Application.CaptureScreenshot(ScreenShotFileName);
            // Polls at the end of each frame until the file appears; if it never does, the
            // coroutine keeps waiting.
            while (!File.Exists(Application.persistentDataPath + "/" + ScreenShotFileName))
            {
                yield return new WaitForEndOfFrame();
            }

            var path = Application.persistentDataPath + "/" + ScreenShotFileName;
            yield return new WaitForEndOfFrame();

            byte[] image = File.ReadAllBytes(path);
            Texture2D tex2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            tex2D.LoadImage(image);
            // ReadPixels then copies the screen area into the texture at its origin, and Apply
            // uploads the result.
            tex2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            tex2D.Apply();

            // The sprite covers the whole screen, with its pivot at the bottom-left corner.
            Sprite sprite = Sprite.Create(tex2D, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0, 0));

            yield return new WaitForEndOfFrame();

            transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite = sprite;

            yield break;
        }

        public string ScreenShotFileName
        {
            get
            {
                return screenShotFileName;
            }
            set
            {
                screenShotFileName = value;
            }
        }
    }
}
