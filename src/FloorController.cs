/*
 * Forwards the floor screen's button taps to matching FloorManager methods. It keeps no state of
 * its own, and the fever handler does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solleren
{
    public class FloorController : MonoBehaviour
    {

        /// <summary>
        /// An explicit empty constructor. Unity creates MonoBehaviours itself, so no setup should
        /// go here.
        /// </summary>
        public FloorController()
        {
        }

        //フィーバーボタンを押したら
        public void OnClickFever()
        {
        }

        //ランキングボタンを押したら
        public void OnClickRanking()
        {
            // Every handler in this class delegates straight to the FloorManager singleton, which
            // must exist before any tap.
            FloorManager.instance.ClickEventRanking();
        }

        //設定ボタンを押したら
        public void OnClickSetting()
        {
            FloorManager.instance.ClickEventSetting();
        }

        //スクリーンショットボタンを押したら
        public void OnClickScreenShot(UnityEngine.UI.Button button)
        {
            // The clicked Button is passed through so that FloorManager can act on that specific
            // button.
            FloorManager.instance.ClickEventScreenShot(button);
        }

        //角大ちゃん付きのボタンを押したら
        public void OnClickDiary()
        {
            FloorManager.instance.ClickEventDiary();
        }

        //教室ボタンを押したら
        public void OnClickExam()
        {
            FloorManager.instance.ClickEventMiniGame();
        }

        //大学の一覧ボタンを押したら
        public void OnClickStore()
        {
            FloorManager.instance.ClickEventPrepareStore();
        }

    }
}
