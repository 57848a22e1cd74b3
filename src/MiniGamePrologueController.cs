/// -------------------------------------------------
/// <summary>
/// Mini game prologue controller. 
/// </summary>
/// -------------------------------------------------
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

namespace Solleren
{
    /// -------------------------------------------------
    /// <summary>
    /// Mini game prologue controller. 
    /// </summary>
    /// -------------------------------------------------
    public class MiniGamePrologueController : MonoBehaviour
    {
        #region Field

        /// <summary>
        /// Prologue Time.
        /// </summary>
        [SerializeField]
        private float PrologueTime = 120f;

        /// <summary>
        /// Prologue Delay Time.
        /// </summary>
        [SerializeField]
        private float PrologueDelayTime = 1f;

        /// <summary>
        /// The text rect trans.
        /// </summary>
        [SerializeField]
        private RectTransform TextPtRectTrans;

        /// <summary>
        /// The text rect trans y span.
        /// </summary>
        private float _TextPtAnchorYSpan;

        /// <summary>
        /// The text rect trans anchor min.
        /// </summary>
        private Vector2 _TextPtAnchorMin;

        /// <summary>
        /// The text rect trans anchor max.
        /// </summary>
        private Vector2 _TextPtAnchorMax;

        #endregion Field




        #region UnityMethod

        /// -------------------------------------------------
        /// <summary>
        /// Awake this instance.
        /// </summary>
        /// -------------------------------------------------
        private void Awake()
        {
            // 初期値配置
            _TextPtAnchorMin = TextPtRectTrans.anchorMin;
            // The anchors are saved once, so each tween update offsets from the original position
            // instead of adding up.
            _TextPtAnchorMax = TextPtRectTrans.anchorMax;
            // The scroll distance equals the text rect's own anchor height; e.g. anchors from y 0
            // to 3 give a span of 3.
            _TextPtAnchorYSpan = Mathf.Abs(_TextPtAnchorMax.y - _TextPtAnchorMin.y);
        }

        /// -------------------------------------------------
        /// <summary>
        /// Start this instance.
        /// </summary>
        /// -------------------------------------------------
        void Start()
        {
            OnITweenMoveToAutoScroll();
        }

        #endregion UnityMethod




        #region OnITweenMethod

        /// -------------------------------------------------
        /// <summary>
        /// OnITweenMoveToAutoScroll
        /// </summary>
        /// -------------------------------------------------
        private void OnITweenMoveToAutoScroll()
        {
            // Tweens a float from 0 to the span at constant speed, starting after
            // PrologueDelayTime and lasting PrologueTime (1 s and 120 s by default).
            // OnITweenUpdate and OnITweenComplete on this gameObject receive the callbacks by
            // name.
            Hashtable args = new Hashtable();
            args.Add("from", 0f);
            args.Add("to", _TextPtAnchorYSpan);
            args.Add("time", PrologueTime);
            args.Add("delay", PrologueDelayTime);
            args.Add("onupdate", "OnITweenUpdate");
            args.Add("onupdatetarget", gameObject);
            args.Add("oncomplete", "OnITweenComplete");
            args.Add("oncompletetarget", gameObject);
            args.Add("easetype", iTween.EaseType.linear);
            iTween.ValueTo(TextPtRectTrans.gameObject, args);
        }

        /// -------------------------------------------------
        /// <summary>
        /// OnITweenUpdate
        /// </summary>
        /// <param name="value">Value.</param>
        /// -------------------------------------------------
        void OnITweenUpdate(float value)
        {
            // Both anchors move up by the same amount, so the rect keeps its height. Halfway
            // through a span of 3 they sit 1.5 above their saved values, meaning the text has
            // scrolled up by half its own height.
            TextPtRectTrans.anchorMin = _TextPtAnchorMin + Vector2.up * value;
            TextPtRectTrans.anchorMax = _TextPtAnchorMax + Vector2.up * value;
            // Zero offsets pin the rect's edges to the moved anchors, so the anchors alone set its
            // position.
            TextPtRectTrans.offsetMax = Vector2.zero;
            TextPtRectTrans.offsetMin = Vector2.zero;
        }

        /// -------------------------------------------------
        /// <summary>
        /// OnITweenComplete
        /// </summary>
        /// -------------------------------------------------
        void OnITweenComplete()
        {
            // After the scroll ends, UtilityManager.CustomInvoke waits 3 seconds before the
            // prologue is ended.
            UtilityManager.instance.CustomInvoke(() =>
            {
                // ミニゲームのプロローグシーン終了
                MiniGameManager.instance.EventEnd();

                // BGM再生
                SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.MAIN);
                // Restores the main music, then adds the exam deviation to the player and
                // refreshes the floor header at once; the success screen instead waits 0.5 s
                // before its refresh.
                SoundManager.instance.musicSource.mute = false;

                // 合格による偏差値=ExaminationDeviation増加.
                // 偏差値更新時はフロアヘッダー更新も実施
                PlayerManager.instance.PlayerStatus.CurrentDeviation += MiniGameManager.instance.ExaminationDeviation;
                FloorManager.instance.RefreshFloorHeaderPlayerStatus();
            }, 3f, false);
        }

        #endregion OnITweenMethod
    }
}
