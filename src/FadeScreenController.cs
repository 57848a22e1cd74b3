/*
 * Plays a one-shot opening transition: four frame edges grow while a thumbnail frame shrinks as
 * one shared scale value changes, then the screen opens again. Start runs as a coroutine that
 * animates the static scale, and Update applies it. Between the two halves it moves tutorial and
 * event state on and hides the ads. When done it starts the main music, shows the banner and icon
 * ads outside the tutorial, and destroys its own object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Solleren
{
    public class FadeScreenController : MonoBehaviour
    {
        public GameObject TopFrameGameObject;
        public GameObject RightFrameGameObject;
        public GameObject BottomFrameGameObject;
        public GameObject LeftFrameGameObject;
        public GameObject ThumbanilFrameGameObject;
        /// <summary>
        /// Static, so every instance's Update reads the same flag and scale that the running Start
        /// writes.
        /// </summary>
        static bool IsFadeStart = false;
        static float scale;

        void Awake()
        {
            ThumbanilFrameGameObject.GetComponent<Image>().color = Color.clear;
            ThirdPartyManager.instance.HideIconAd();
        }

        IEnumerator Start()
        {
            // Waiting one frame keeps the thumbnail clear, as Awake set it, for the first frame
            // before it turns white.
            yield return new WaitForEndOfFrame();
            ThumbanilFrameGameObject.GetComponent<Image>().color = Color.white;

            IsFadeStart = true;
            var t = 0f;
            // t grows by deltaTime*3, so this phase takes about 1/3 s, about 20 frames at 60 fps.
            // The next phases run at rates 4 and 5, about 1/4 s and 1/5 s.
            while (t <= 1f)
            {
                scale = Mathf.Lerp(0f, 0.8f, t);
                t += Time.deltaTime * 3.0f;
                yield return 0;
            }

            t = 0f;
            while (t <= 1f)
            {
                scale = Mathf.Lerp(0.8f, 0.7f, t);
                t += Time.deltaTime * 4.0f;
                yield return 0;
            }

            t = 0f;
            while (t <= 1f)
            {
                scale = Mathf.Lerp(0.7f, 1.0f, t);
                t += Time.deltaTime * 5.0f;
                yield return 0;
            }

            // The loops stop once t passes 1, so the final value is set exactly here.
            scale = 1f;

            // チュートリアルの遷移を決める
            if(TutorialManager.instance.EventTypeVal == (int)TutorialManager.EventTypeEnum.MINI_GAME){
                TutorialManager.instance.EventStart(TutorialManager.EventTypeEnum.STORE);
                // チュートリアルの導入ファーストイベント
                EventManager.instance.EventEnd();
            }
            else if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.SETBACK_MINI_GAME_PROLOGUE
                || EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.SETBACK_ITEM_PROLOGUE)
            {
                EventManager.instance.EventEnd();
            }
            else if(EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.TUTORIAL)
            {
                TutorialManager.instance.EventStart(TutorialManager.EventTypeEnum.ITEM_HOW_TO_GET);
            }

            ThirdPartyManager.instance.HideBannerAd();
            ThirdPartyManager.instance.HideIconAd();

             yield return new WaitForSeconds(1.0f);
            t = 0f;
            while (t <= 1f)
            {
                scale = Mathf.Lerp(1f, 0f, t);
                t += Time.deltaTime * 5.0f;
                yield return 0;
            }

            scale = 0f;
            yield return new WaitForEndOfFrame();

            IsFadeStart = false;
            SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.MAIN);
            SoundManager.instance.musicSource.mute = false;

            // Bannerを表示する
            if (EventManager.instance.EventTypeVal != (int)EventManager.EventTypeEnum.TUTORIAL)
            {
                ThirdPartyManager.instance.SwitchBannerAd(EventManager.instance.EventTypeVal);
                ThirdPartyManager.instance.ShowIconAd();
            }

            GameObject.Destroy(gameObject);
        }

        void Update()
        {
            if (IsFadeStart)
            {
                TopFrameGameObject.transform.localScale = new Vector3(1, scale, 0);
                RightFrameGameObject.transform.localScale = new Vector3(scale, 1, 0);
                BottomFrameGameObject.transform.localScale = new Vector3(1, scale, 0);
                LeftFrameGameObject.transform.localScale = new Vector3(scale, 1, 0);

                // Edges and thumbnail move in opposite directions: at scale 0.8 the edges are at
                // 0.8 and the thumbnail is at 0.2.
                ThumbanilFrameGameObject.transform.localScale = new Vector3(1 - scale, 1 - scale, 0);
            }
        }
    }
}
