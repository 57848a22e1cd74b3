/*
 * Shows the exam result screen with a deviation gain, a win percentage and a fill bar, then lets
 * the player reveal and press a pulsing result button. Pressing it rolls against the win
 * percentage. On success it adds coins from the "CoinApply" JSON and starts GAME_SUCCESS. On
 * failure it calls GameOver, adjusts coins and starts GAME_FAILURE. Both outcomes refresh the
 * floor header.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

namespace Solleren
{

    /// <summary>
    /// テスト結果を表示するスクリプト
    /// </summary>
    public class MiniGameExamResultController : MonoBehaviour
    {

        [SerializeField] Image BarImage;
        [SerializeField] Button ShowSwitchButton;
        [SerializeField] Transform ResultButtonTrans;
        [SerializeField] Text RatioText;
        [SerializeField] Text DeviationText;

        private void Awake()
        {
            // The result button stays hidden and non-interactive until ClickEventShowResultButton
            // reveals it.
            ResultButtonTrans.GetComponent<Button>().interactable = false;
            ResultButtonTrans.gameObject.SetActive(false);
        }

        private void Start()
        {
            // The deviation is always prefixed with "+", so a negative value would show as "+-".
            DeviationText.text = "+" + MiniGameManager.instance.ExaminationDeviation.ToString();
            RatioText.text = "勝利確率：" + MiniGameManager.instance.ExaminationRatio.ToString() + "％";
            // The ratio is a percentage. For example, 65 becomes a fillAmount of 0.65.
            BarImage.fillAmount = MiniGameManager.instance.ExaminationRatio / 100f;
            SoundManager.instance.musicSource.mute = true;
        }

        private void Update()
        {

        }

        /// <summary>
        /// Hides the show button and then reveals the result button. The order of these steps keeps
        /// only one of the two buttons clickable at a time.
        /// </summary>
        public void ClickEventShowResultButton()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.TALK_TAP);
            ShowSwitchButton.interactable = false;
            ShowSwitchButton.gameObject.SetActive(false);
            ResultButtonTrans.gameObject.SetActive(true);
            ResultButtonTrans.GetComponent<Button>().interactable = true;
            OnITweenScaleToUp();
        }


        /// <summary>
        /// This method and OnITweenScaleToDown call each other by name through iTween's oncomplete.
        /// The result is an endless pulse from 1 to 1.3 and back, at 0.5 s per half. Renaming
        /// either method silently stops the loop.
        /// </summary>
        private void OnITweenScaleToUp()
        {
            Hashtable table = new Hashtable();
            table.Add("scale", Vector3.one * 1.3f);
            table.Add("time", 0.5f);
            table.Add("easetype", iTween.EaseType.linear);
            table.Add("looptype", iTween.LoopType.none);
            table.Add("oncomplete", "OnITweenScaleToDown");
            table.Add("oncompletetarget", this.gameObject);
            iTween.ScaleTo(ResultButtonTrans.gameObject, table);
        }

        private void OnITweenScaleToDown()
        {
            Hashtable table = new Hashtable();
            table.Add("scale", Vector3.one);
            table.Add("time", 0.5f);
            table.Add("easetype", iTween.EaseType.linear);
            table.Add("looptype", iTween.LoopType.none);
            table.Add("oncomplete", "OnITweenScaleToUp");
            table.Add("oncompletetarget", this.gameObject);
            iTween.ScaleTo(ResultButtonTrans.gameObject, table);
        }


        /// <summary>
        /// Random.Range with int bounds returns 1 to 100 inclusive. A ratio of 65 therefore
        /// succeeds on rolls 1 to 65, which is 65 chances in 100. While the tutorial is unfinished,
        /// the roll always counts as a failure.
        /// </summary>
        public void ClickEventResultJudgment()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.TALK_TAP);
            //テスト判定
            #region Test
            int rand_result = UnityEngine.Random.Range(1, 101);
            if (rand_result <= MiniGameManager.instance.ExaminationRatio && TutorialManager.instance.IsTutorialEnded)
            {
                // The reward is read as a long keyed by the minigame tag and then cast to int
                // before it is added.
                PlayerManager.instance.PlayerStatus.Coin += (int)LoadData.LoadJson("CoinApply")["examSuccess"][MiniGameManager.instance.MiniGameClassInstance.Tag].Get<long>();

                // The first success per university sets the experienced flag, and later successes
                // leave it unchanged.
                if (StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].IsSuccessExperienced == false)
                {
                    StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].IsSuccessExperienced = true;
                }

                MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.GAME_SUCCESS);
                

            }
            else
            {
                // GameOver runs before the coin change, so the setback amount below uses whatever
                // PreLevel holds after it.
                GameManager.instance.GameOver();

                //チュートリアルの場合はこっち
                if (!TutorialManager.instance.IsTutorialEnded)
                {
                    // In the tutorial, coins are overwritten with the setback amount for PreLevel
                    // plus the level-up value for level "1". After the tutorial, the setback
                    // amount is added instead.
                    int _val = (int)LoadData.LoadJson("CoinApply")["setback"][PlayerManager.instance.PlayerStatus.PreLevel.ToString()].Get<long>() +
                        (int)LoadData.LoadJson("CoinApply")["levelUp"]["1"].Get<long>();

                    PlayerManager.instance.PlayerStatus.Coin = _val;
                }
                else
                {
                    PlayerManager.instance.PlayerStatus.Coin += (int)LoadData.LoadJson("CoinApply")["setback"][PlayerManager.instance.PlayerStatus.PreLevel.ToString()].Get<long>();
                }


                #endregion
                MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.GAME_FAILURE);
            }
            // This runs on both outcomes so that the header shows the new coin total.
            FloorManager.instance.RefreshFloorHeaderAll();
        }
    }


}
