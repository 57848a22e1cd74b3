/// -------------------------------------------------
/// <summary>
/// Mini game core controller. 
/// </summary>
/// -------------------------------------------------
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

namespace Solleren
{
    /// -------------------------------------------------
    /// <summary>
    /// Mini game core controller. 
    /// </summary>
    /// -------------------------------------------------
    public class MiniGameGameStartController : MonoBehaviour
    {
        #region Field

        /// <summary>
        /// The question text.
        /// </summary>
        public Text QuestionText;

        /// <summary>
        /// The deviation text.
        /// </summary>
        public Text DeviationText;

        /// <summary>
        /// The ratio text.
        /// </summary>
        public Text RatioText;

        /// <summary>
        /// The bar game object.
        /// </summary>
        public GameObject BarGameObject;

        /// <summary>
        /// 解答ボタンのtransform配列.
        /// </summary>
        public Transform[] AnsButtonTranses;

        /// <summary>
        /// 解答ボタンのアニメーション配列.
        /// </summary>
        public Animation[] AnswerButtonAnimation;

        /// <summary>
        /// The slap attack sprites.
        /// </summary>
        [SerializeField, Space]
        private Sprite[] SlapAttackSprites;

        /// <summary>
        /// The slap attack image.
        /// </summary>
        [SerializeField]
        private Image SlapAttackImage;

        /// <summary>
        /// The exactry mark image.
        /// </summary>
        [SerializeField]
        private Image ExactryMarkImage;

        /// <summary>
        /// The slap damage sprites.
        /// </summary>
        [SerializeField, Space]
        private Sprite[] SlapDamageSprites;

        /// <summary>
        /// The slap damage image.
        /// </summary>
        [SerializeField]
        private Image SlapDamageImage;

        /// <summary>
        /// The failure mark image.
        /// </summary>
        [SerializeField]
        private Image FailureMarkImage;

        /// <summary>
        /// bar value.
        /// </summary>
        [Space]
        static float barValue = 0f;

        /// <summary>
        /// The interval for character display.
        /// </summary>
        [SerializeField, Range(0.001f, 0.3f)]
        private float intervalForCharacterDisplay = 0.05f;

        /// <summary>
        /// The time until display.
        /// </summary>
        static float timeUntilDisplay = 0;

        /// <summary>
        /// The time elapsed.
        /// </summary>
        static float timeElapsed = 1;

        /// <summary>
        /// The last update character.
        /// </summary>
        static int lastUpdateCharacter = -1;

        /// <summary>
        /// The current text.
        /// </summary>
        static char[] currentTextCharArr = new char[0];

        /// <summary>
        /// The is text update.
        /// </summary>
        static bool isTextUpdate = false;

        /// <summary>
        /// 難易度リスト.
        /// </summary>
        static List<ExaminationClass> examinationClassList;

        /// <summary>
        /// 難易度.
        /// </summary>
        static ExaminationClass examinationClass;

        /// <summary>
        /// 回答リスト.
        /// </summary>
        static List<AnswerClass> answerClassList;

        /// <summary>
        /// 問題数カウント.
        /// </summary>
        static int questionCount = 0;

        /// <summary>
        /// slideイン数
        /// </summary>
        static int slideInCount = 0;

        /// <summary>
        /// 解答ボタン配列.
        /// </summary>
        static Button[] AnswerButtons = new Button[4];

        #endregion Field




        #region UnityMethod

        /// -------------------------------------------------
        /// <summary>
        /// Awake this instance.
        /// </summary>
        /// -------------------------------------------------
        private void Awake()
        {
            // Runs before Start, so the university sprite, the reset question counter and the
            // question list are in place when Start calls NextQuestion.
            InitMiniGameGameStart();

            // BGM再開
            SoundManager.instance.musicSource.mute = false;
        }

        /// -------------------------------------------------
        /// <summary>
        /// Start this instance.
        /// </summary>
        /// -------------------------------------------------
        void Start()
        {
            // Resets the running score kept on MiniGameManager: the correct count goes to zero,
            // the deviation to the university's UpDeviation and the ratio to its base Ratio.
            // Answer clicks then add to these values.
            MiniGameManager.instance.ExaminationTrueCount = 0;
            MiniGameManager.instance.ExaminationDeviation = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].UpDeviation;
            MiniGameManager.instance.ExaminationRatio = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Ratio;
            // Shows the starting values before the first question appears, and sets barValue,
            // which Update eases the gauge toward.
            RefreshScore();
            NextQuestion();

            // BGM再生
            SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.QUIZ);
        }

        /// -------------------------------------------------
        /// <summary>
        /// Update this instance.
        /// </summary>
        /// -------------------------------------------------
        void Update()
        {
            // ゲージバー
            iTween.ScaleUpdate(BarGameObject, iTween.Hash("x", barValue, "time", 2f, "easetype", "easeInQuad"));
        }

        #endregion UnityMethod




        #region Method

        /// -------------------------------------------------
        /// <summary>
        /// 遷移時初期化
        /// </summary>
        /// -------------------------------------------------
        private void InitMiniGameGameStart ()
        {
            // Child 1, then its child 0, must hold the Image; the university's Number indexes the
            // loaded sprite array, as on the select and success screens.
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = (LoadData.LoadMultiple("universities_Dither"))[StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Number];

            // questionCount and the question list are static. They are set again each time this
            // screen wakes, so the previous run's position does not carry over.
            questionCount = 0;
            examinationClassList = MiniGameManager.instance.MiniGameClassInstance.ExaminationClassList;

        }

        #endregion Method




        #region DelegateCallMethod

        /// -------------------------------------------------
        /// <summary>
        /// 次の問題.
        /// </summary>
        /// -------------------------------------------------
        public void NextQuestion()
        {

            // questionCount is both the index of the next question and the number already shown.
            // Once it equals the list's count, the quiz ends and the result transition starts; an
            // empty list goes straight to the results.
            if (examinationClassList.Count > questionCount)
            {
                examinationClass = examinationClassList[questionCount];
                answerClassList = examinationClass.AnswerClassList;

                // Only four buttons exist (AnswerButtons has length 4), so any answers past the
                // fourth are never shown. With fewer than four answers, the extra buttons keep the
                // previous question's text and listeners, but SlideIn leaves them disabled.
                int forX = answerClassList.Count >= 4 ? 4 : answerClassList.Count;
                // Each pass resets one button and wires its click to answer i of the current
                // question.
                for (int i = 0; forX > i; i++)
                {
                    // The lambda captures tempValI instead of i because a for-loop variable is one
                    // variable shared by all iterations. Capturing i would make every button read
                    // i's final value, which is out of range.
                    int tempValI = i;
                    Transform answerButtonTrans = AnsButtonTranses[tempValI];

                    // 基本色
                    answerButtonTrans.GetComponent<RectTransform>().offsetMin = new Vector2(800, 0);
                    // Insets the button 800 units from both sides of its anchors and clears its
                    // rotation, so each question starts from the same rect and rotation whatever
                    // the previous one left.
                    answerButtonTrans.GetComponent<RectTransform>().offsetMax = new Vector2(-800, 0);
                    answerButtonTrans.rotation = Quaternion.identity;

                    // 回答セット
                    answerButtonTrans.GetChild(0).GetComponent<Text>().text = answerClassList[tempValI].Answer;

                    // Removing old listeners first stops a reused button from also firing the
                    // previous question's handler.
                    answerButtonTrans.GetComponent<Button>().onClick.RemoveAllListeners();
                    answerButtonTrans.GetComponent<Button>().onClick.AddListener(() =>
                    {

                        // The handler reads the static answerClassList at click time. It still
                        // holds this question's answers because only NextQuestion replaces it, and
                        // NextQuestion runs after the slap animation finishes.
                        if (answerClassList[tempValI].AnswerResult)
                        {
                            // A correct answer raises the count and adds the answer's own
                            // Deviation and Ratio to the totals; e.g. a total ratio of 40 plus an
                            // answer Ratio of 5 gives 45, shown as 45% with a bar target of 0.45.
                            MiniGameManager.instance.ExaminationTrueCount++;
                            MiniGameManager.instance.ExaminationDeviation += answerClassList[tempValI].Deviation;
                            MiniGameManager.instance.ExaminationRatio += answerClassList[tempValI].Ratio;
                            // The completion callback of the attack animation moves on to the next
                            // question, so nothing here advances questionCount.
                            OnITweenSlapAttack();

                            // 解答正解SE
                            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.QUIZ_CORRECT);
                        }
                        else
                        {
                            // A wrong answer leaves the totals unchanged and only plays the damage
                            // animation, whose completion also calls NextQuestion.
                            OnITweenSlapDamage();

                            // 解答不正解SE
                            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.QUIZ_INCORRECT);
                        }

                        // This runs right after the animation starts, so every button of this
                        // question is locked before the next question loads and a second click
                        // can't score twice. Each wrong option plays FailureOut; correct options
                        // skip it.
                        for (int j = 0; forX > j; j++)
                        {
                            AnswerButtons[j].interactable = false;

                            if (!answerClassList[j].AnswerResult)
                            {
                                AnsButtonTranses[j].GetComponent<Animation>().Play("FailureOut");
                            }
                        }
                        // Updates the labels and bar target with the new totals, and clearing
                        // isTextUpdate stops TextUpdate from rewriting the question text.
                        RefreshScore();
                        isTextUpdate = false;
                    });

                    // New buttons start locked, and SlideIn enables them once every slide-in
                    // animation has played. The static AnswerButtons array lets the click handlers
                    // and SlideIn reach these buttons.
                    answerButtonTrans.GetComponent<Button>().interactable = false;
                    AnswerButtons[i] = answerButtonTrans.GetComponent<Button>();
                }

                // The whole question is written at once here; TextUpdate types it out only if
                // SetNextWritingText has armed it.
                QuestionText.text = examinationClass.Question;
                // This first SlideIn call plays only the first button animation, and enabling the
                // buttons needs further calls.
                SlideIn();
                // Incremented after setup, so while this question is up questionCount is its index
                // plus one.
                questionCount++;
            }
            else
            {
                // With no questions left, the screen fades and StartEventMiniGameExamResult is
                // passed in as the fade's callback.
                UtilityManager.instance.FadeSwitchScreen(0.4f, 1, StartEventMiniGameExamResult);
            }
        }

        /// -------------------------------------------------
        /// <summary>
        /// 試験結果移行.
        /// </summary>
        /// -------------------------------------------------
        public void StartEventMiniGameExamResult()
        {
            // Hands control to MiniGameManager's exam result event; the totals built during the
            // quiz stay on MiniGameManager.
            MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.GAME_EXAM_RESULT);
        }

        #endregion DelegateCallMethod




        #region PrivateMethod

        /// -------------------------------------------------
        /// <summary>
        /// スコア更新.
        /// </summary>
        /// -------------------------------------------------
        private void RefreshScore()
        {
            // The plus sign is added in every case, whatever the deviation's value.
            DeviationText.text = "+" + MiniGameManager.instance.ExaminationDeviation;
            RatioText.text = "勝利確率：" + MiniGameManager.instance.ExaminationRatio + "％";
            // Update eases the gauge's x scale toward this value over 2 seconds; e.g. ratio 60
            // gives 0.6.
            barValue = MiniGameManager.instance.ExaminationRatio / 100f;
        }

        #endregion PrivateMethod




        #region OtherMethod

        /// -------------------------------------------------
        /// <summary>
        /// SlideIn this instance.
        /// </summary>
        /// -------------------------------------------------
        public void SlideIn()
        {
            // slideInCount is static and counts the animations played for the current question.
            // Each call plays the next animation, and the call after the last one enables the
            // buttons and resets the count. With four animations, five calls are needed before any
            // answer can be clicked.
            if ((AnswerButtonAnimation.Length > slideInCount))
            {
                AnswerButtonAnimation[slideInCount].Play("SlideIn");
                slideInCount++;
            }
            else
            {
                // アニメーションループ終了時の処理.
                for (int i = 0; i < slideInCount && i < answerClassList.Count; i++)
                {
                    // Only the buttons of this question's answers are enabled, at most one per
                    // animation played.
                    AnswerButtons[i].interactable = true;
                }
                // Resetting to 0 lets the next question's slide-in sequence start again from the
                // first animation.
                slideInCount = 0;
            }
        }

        /// -------------------------------------------------
        /// <summary>
        /// Texts the update.
        /// </summary>
        /// -------------------------------------------------
        public void TextUpdate()
        {

            // Each call draws one typewriter step, and nothing happens until SetNextWritingText
            // sets isTextUpdate.
            if (isTextUpdate)
            {
                
                // The time since SetNextWritingText is divided by the total typing time, clamped
                // to 0..1 and scaled by the question length. E.g. 20 characters at the default
                // 0.05 s each take 1 s, so 0.5 s in shows 10 characters.
                int displayCharacterCount = (int)(Mathf.Clamp01((Time.time - timeElapsed) / timeUntilDisplay) * examinationClass.Question.Length);

                // The text is rebuilt only when the count changes. lastUpdateCharacter starts at
                // -1, so the first call always draws, even at zero characters.
                if (displayCharacterCount != lastUpdateCharacter)
                {
                    // テキスト更新.
                    StringBuilder displayText = new StringBuilder();
                    // If fewer characters are stored than the count asks for, nothing is appended
                    // and the text is emptied for this step.
                    if (currentTextCharArr.Length >= displayCharacterCount)
                    {
                        for (int i = 0; i < displayCharacterCount; i++)
                        {
                            displayText.Append(currentTextCharArr[i]);
                        }
                    }

                    QuestionText.text = displayText.ToString();
                    lastUpdateCharacter = displayCharacterCount;
                }
                else if (examinationClass.Question.Length == displayCharacterCount)
                {
                    // Typing stops on a call after the last character was drawn, because the call
                    // that draws it takes the branch above.
                    isTextUpdate = false;
                }
                else
                {
                    // 何もしない.
                }
            }
            else
            {
                // 何もしない.
            }

        }

        /// -------------------------------------------------
        /// <summary>
        /// Sets the next writing text.
        /// </summary>
        /// -------------------------------------------------
        public void SetNextWritingText()
        {
            isTextUpdate = true;
            // The total typing time is the question length times intervalForCharacterDisplay. The
            // start time and the -1 marker make TextUpdate begin from zero characters.
            timeUntilDisplay = examinationClass.Question.Length * intervalForCharacterDisplay;
            timeElapsed = Time.time;
            lastUpdateCharacter = -1;

            // set current text
            currentTextCharArr = new char[examinationClass.Question.Length];
            // Copies the question into currentTextCharArr, which is what TextUpdate reads from.
            for (int i = 0; i < examinationClass.Question.Length; i++)
            {
                currentTextCharArr[i] = examinationClass.Question[i];
            }

        }

        #endregion OtherMethod




        #region OnITweenSlapAttackMethod

        /// -------------------------------------------------
        /// <summary>
        /// Slaps the callback.
        /// </summary>
        /// -------------------------------------------------
        void OnITweenSlapAttack()
        {
            // Tweens a value from the first to the last index of SlapAttackSprites over 0.35 s at
            // linear speed. iTween calls the start, update and complete methods named here on this
            // gameObject by name, so renaming those methods breaks the animation.
            Hashtable args = new Hashtable();
            args.Add("from", 0);
            args.Add("to", SlapAttackSprites.Length - 1);
            args.Add("time", 0.35f);
            args.Add("onstart", "ITweenSlapAttackStart");
            args.Add("onstarttarget", gameObject);
            args.Add("onupdate", "ITweenSlapAttackUpdate");
            args.Add("onupdatetarget", gameObject);
            args.Add("oncomplete", "ITweenSlapAttackComplete");
            args.Add("oncompletetarget", gameObject);
            args.Add("easetype", iTween.EaseType.linear);
            iTween.ValueTo(SlapAttackImage.gameObject, args);
        }

        /// -------------------------------------------------
        /// <summary>
        /// Slaps the attack start.
        /// </summary>
        /// -------------------------------------------------
        void ITweenSlapAttackStart()
        {
            // The attack image and the mark appear together when the tween begins, and
            // ITweenSlapAttackComplete hides both.
            SlapAttackImage.enabled = true;
            ExactryMarkImage.enabled = true;
        }

        /// -------------------------------------------------
        /// <summary>
        /// Slaps the attack update.
        /// </summary>
        /// -------------------------------------------------
        void ITweenSlapAttackUpdate(int value)
        {
            // The tweened value arrives as the sprite index, so the frames run from first to last.
            SlapAttackImage.sprite = SlapAttackSprites[value];
        }

        /// -------------------------------------------------
        /// <summary>
        /// Slaps the attack complete.
        /// </summary>
        /// -------------------------------------------------
        void ITweenSlapAttackComplete()
        {
            SlapAttackImage.enabled = false;
            ExactryMarkImage.enabled = false;
            // Clears the question before NextQuestion either shows the next question or, after the
            // last one, starts the result transition.
            QuestionText.text = string.Empty;
            NextQuestion();
        }

        #endregion OnITweenSlapAttackMethod




        #region OnITweenSlapDamageMethod

        /// -------------------------------------------------
        /// <summary>
        /// Slaps the callback.
        /// </summary>
        /// -------------------------------------------------
        void OnITweenSlapDamage()
        {
            // The same tween as OnITweenSlapAttack, but over SlapDamageSprites with the damage
            // callbacks; both paths end in NextQuestion.
            Hashtable args = new Hashtable();
            args.Add("from", 0);
            args.Add("to", SlapDamageSprites.Length - 1);
            args.Add("time", 0.35f);
            args.Add("onstart", "ITweenSlapDamageStart");
            args.Add("onstarttarget", gameObject);
            args.Add("onupdate", "ITweenSlapDamageUpdate");
            args.Add("onupdatetarget", gameObject);
            args.Add("oncomplete", "ITweenSlapDamageComplete");
            args.Add("oncompletetarget", gameObject);
            args.Add("easetype", iTween.EaseType.linear);
            iTween.ValueTo(SlapDamageImage.gameObject, args);
        }

        /// -------------------------------------------------
        /// <summary>
        /// Slaps the damage start.
        /// </summary>
        /// -------------------------------------------------
        void ITweenSlapDamageStart()
        {
            // Shows the damage image and the failure mark until ITweenSlapDamageComplete hides
            // them.
            SlapDamageImage.enabled = true;
            FailureMarkImage.enabled = true;
        }

        /// -------------------------------------------------
        /// <summary>
        /// Slaps the damage update.
        /// </summary>
        /// -------------------------------------------------
        void ITweenSlapDamageUpdate(int value)
        {
            // The same index mapping as the attack frames, over SlapDamageSprites.
            SlapDamageImage.sprite = SlapDamageSprites[value];
        }

        /// -------------------------------------------------
        /// <summary>
        /// Slaps the damage complete.
        /// </summary>
        /// -------------------------------------------------
        void ITweenSlapDamageComplete()
        {
            SlapDamageImage.enabled = false;
            FailureMarkImage.enabled = false;
            // The same ending as the correct path, so the quiz advances one question per answer
            // either way.
            QuestionText.text = string.Empty;
            NextQuestion();
        }

        #endregion OnITweenSlapDamageMethod
    }
}
