/// -------------------------------------------------
/// <summary>
/// Mini game top controller. 
/// </summary>
/// -------------------------------------------------
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    /// -------------------------------------------------
    /// <summary>
    /// Mini game top controller. 
    /// </summary>
    /// -------------------------------------------------
    public class MiniGameTopController : MonoBehaviour
    {
        #region Field

        /// <summary>
        /// The cure time text.
        /// </summary>
        public Text CureTimeText;

        /// <summary>
        /// The cure count text.
        /// </summary>
        public Text CureCountText;

        /// <summary>
        /// The exam start button trans.
        /// </summary>
        public Transform ExamStartButtonTrans;

        /// <summary>
        /// The active button sprite.
        /// </summary>
        public Sprite ActiveButtonSprite;

        /// <summary>
        /// The cure button sprite.
        /// </summary>
        public Sprite CureButtonSprite;

        /// <summary>
        /// The unactive button sprite.
        /// </summary>
        public Sprite UnActiveButtonSprite;

        /// <summary>
        /// The mini game top exam excute cured sec.
        /// </summary>
        private static int miniGameTopExamExcuteCuredSec = 0;

        /// <summary>
        /// The mini game top exam excute count.
        /// </summary>
        private static int miniGameTopExamExcuteCount;

        #endregion Field




        #region UnityMethod

        /// -------------------------------------------------
        /// <summary>
        /// Awake this instance.
        /// </summary>
        /// -------------------------------------------------
        private void Awake()
        {
            // チュートリアルが終了していなかったら.
            if(!TutorialManager.instance.IsTutorialEnded)
            {
                // The button at child 4, child 0 is usable only after the tutorial has ended. It
                // is found by position, so the hierarchy order matters.
                transform.GetChild(4).GetChild(0).GetComponent<Button>().interactable = false;
            }
            else
            {
                transform.GetChild(4).GetChild(0).GetComponent<Button>().interactable = true;
            }

            // 実行回数初期化.
            miniGameTopExamExcuteCount = MiniGameManager.instance.ExamExcuteCount;
            // キュアです〜.
            CureCountText.text = "残り：" + (MiniGameManager.instance.ExamExcuteCount) + "回";
            // Fills in the cure timer and sets the exam button state from the current count, using
            // the static cached values that Update compares against.
            CalculateSetCureTimeText();
            ReSetButtonspriteState();
        }

        /// -------------------------------------------------
        /// <summary>
        /// Start this instance.
        /// </summary>
        /// -------------------------------------------------
        void Start()
        {
        }


        /// -------------------------------------------------
        /// <summary>
        /// Update this instance.
        /// </summary>
        /// -------------------------------------------------
        void Update()
        {
            // キュアです〜.
            if(miniGameTopExamExcuteCuredSec != MiniGameManager.instance.ExamExcuteCuredSec)
            {
                // Update polls MiniGameManager every frame. The time text is recomputed only when
                // the cured seconds differ from the cached value, and the remaining count is
                // checked only inside that branch, so a count change shows up on a frame where the
                // seconds value also changed.
                CalculateSetCureTimeText();
                if(miniGameTopExamExcuteCount != MiniGameManager.instance.ExamExcuteCount)
                {
                    // Caching the new count keeps the label and button from being rebuilt every
                    // frame.
                    miniGameTopExamExcuteCount = MiniGameManager.instance.ExamExcuteCount;
                    CureCountText.text = "残り：" + (MiniGameManager.instance.ExamExcuteCount) + "回";
                    ReSetButtonspriteState();
                }
            }
        }

        #endregion UnityMethod




        #region DelegateCallMethod

        /// -------------------------------------------------
        /// <summary>
        /// Clicks the event cancel.
        /// </summary>
        /// -------------------------------------------------
        public void ClickEventCancel ()
        {
            // Cancel does nothing during the tutorial, so the player can't leave this screen
            // before the tutorial ends.
            if (TutorialManager.instance.IsTutorialEnded)
            {
                // 決定音SE
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);

                MiniGameManager.instance.EventEnd();

            }
        }

        /// -------------------------------------------------
        /// <summary>
        /// Clicks the event talk.
        /// </summary>
        /// -------------------------------------------------
        public void ClickEventTalk()
        {
            if (TutorialManager.instance.IsTutorialEnded)
            {
                // After the tutorial, each talk spends one attempt, e.g. 3 becomes 2. During the
                // tutorial the count is set to one below Config.EXAM_EXCUTE_COUNT_LIMIT, whatever
                // its current value.
                MiniGameManager.instance.ExamExcuteCount = MiniGameManager.instance.ExamExcuteCount - 1;
            }
            else
            {
                MiniGameManager.instance.ExamExcuteCount = Config.EXAM_EXCUTE_COUNT_LIMIT - 1;
            }

            // 会話音SE
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.RESULT);

            // Starts the TALK event on MiniGameManager once the count has been updated.
            MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.TALK);
        }

        #endregion DelegateCallMethod

        #region OtherMethod

        /// -------------------------------------------------
        /// <summary>
        /// CalculateSetCureTimeText
        /// Cure Time Text
        /// </summary>
        /// -------------------------------------------------
        public void CalculateSetCureTimeText()
        {
            // Caches the cured seconds so Update can spot the next change, then shows the time
            // left as mm:ss. With integer values, 125 seconds left gives 125 / 60 = 2 and 125 % 60
            // = 5, shown as "02:05". Minutes of 100 or more print every digit.
            miniGameTopExamExcuteCuredSec = MiniGameManager.instance.ExamExcuteCuredSec;
            var secTime = Config.EXAM_EXCUTE_CURE_TIME - miniGameTopExamExcuteCuredSec;
            var minuteBase = secTime / 60;
            var secBase = (secTime) % 60;
            var minuteSt = minuteBase >= 10 ? minuteBase.ToString() : "0" + (minuteBase.ToString());
            var secSt = secBase >= 10 ? secBase.ToString() : "0" + (secBase.ToString());
            CureTimeText.text = minuteSt + ":" + secSt;

            // A cured-seconds value of zero or below replaces the computed text with "00:00".
            if (miniGameTopExamExcuteCuredSec <=0)
            {
                CureTimeText.text = "00:00";
            }
        }

        /// -------------------------------------------------
        /// <summary>
        /// ReSetButtonspriteState
        /// 広告の有無でボタンスプライトを差し替える.
        /// </summary>
        /// -------------------------------------------------
        public void ReSetButtonspriteState()
        {
            // Listeners are cleared first, so each call leaves exactly one handler, or none in the
            // disabled state, however often Awake and Update call this.
            ExamStartButtonTrans.GetComponent<Button>().onClick.RemoveAllListeners();
            // Remaining attempts come first: any count above zero shows the active sprite and
            // starts a talk, which spends one attempt.
            if (MiniGameManager.instance.ExamExcuteCount > 0)
            {
                ExamStartButtonTrans.GetComponent<Image>().sprite = ActiveButtonSprite;
                ExamStartButtonTrans.GetComponent<Button>().interactable = true;
                ExamStartButtonTrans.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ClickEventTalk();
                });
            }
            else if (ThirdPartyManager.instance.IsEnableMovieAdExam)
            {
                // With no attempts left, the movie ad option is offered if ThirdPartyManager
                // allows it, and a click opens the movie ad dialog through EventManager.
                ExamStartButtonTrans.GetComponent<Image>().sprite = CureButtonSprite;
                ExamStartButtonTrans.GetComponent<Button>().interactable = true;
                ExamStartButtonTrans.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // 決定音SE
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);

                    EventManager.instance.EventStart(EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_EXAM);
                });
            }
            else
            {
                // With no attempts and no ad available, the button is shown inactive and has no
                // listener.
                ExamStartButtonTrans.GetComponent<Image>().sprite = UnActiveButtonSprite;
                ExamStartButtonTrans.GetComponent<Button>().interactable = false;
            }
        }

        #endregion OtherMethod
    }
}
