/*
 * Shows how the player's status changes after a setback and then starts the matching prologue
 * event. Its behavior depends on the current EventManager type. After a minigame failure, Start
 * raises the university's win ratio by one step and shows the level bonus only on the first
 * failure. After an item setback, it zeroes the item's setback chance and always shows the bonus.
 * Both paths show the setback coin gift for PreLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

namespace Solleren
{
    /// <summary>
    /// 挫折時のステータスの変化を表示するスクリプト
    /// </summary>
    public class SetbackStatusController : MonoBehaviour
    {
        public Text PresentValueText;
        public Text RatioNameText;
        public Text RatioValueText;
        public Text BonusValueText;
        public GameObject BonusGO;

        private void Awake()
        {

        }

        private void Start()
        {
            // Any event type other than these two leaves all the texts as they were authored.
            if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.MINI_GAME.ToInt())
            {
                //プラス分
                PresentValueText.text = LoadData.LoadJson("CoinApply")["setback"][PlayerManager.instance.PlayerStatus.PreLevel.ToString()].Get<long>() + "Ｇプレゼント";
                RatioNameText.text = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Name;
                // The old ratio is captured as text before the increment, so the label reads as
                // old% → new% across the RatioNumber++ that follows.
                string _str = "勝利確率:" + StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Ratio.ToString() + "% → ";

                //勝利確率を上げる
                StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].RatioNumber++;
                _str += StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Ratio.ToString() + "%";
                RatioValueText.text = _str;

                //初めての失敗時はレベルボーナス
                if (StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].IsFailureExperienced == false)
                {
                    StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].IsFailureExperienced = true;
                    // The earlier value is shown as the current DeviationBonus minus
                    // Config.RATIO_BONUS, and the current DeviationBonus is shown as the new
                    // value.
                    BonusValueText.text = "レベルボーナス:" + (PlayerManager.instance.PlayerStatus.DeviationBonus - Config.RATIO_BONUS) + "% → " + PlayerManager.instance.PlayerStatus.DeviationBonus + "%";
                }
                else
                {
                    BonusGO.SetActive(false);
                }
            }else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.SETBACK_ITEM_STATUS.ToInt())
            {
                //プラス分
                PresentValueText.text = LoadData.LoadJson("CoinApply")["setback"][PlayerManager.instance.PlayerStatus.PreLevel.ToString()].Get<long>() + "Ｇプレゼント";
                RatioNameText.text = ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Reason;
                string _str = "しぼう確率:" + ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Setback.ToString() + "% → ";

                //しぼう確率を0に
                ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Setback = 0;
                _str += ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Setback.ToString() + "%";
                RatioValueText.text = _str;
                BonusValueText.text = "レベルボーナス " + (PlayerManager.instance.PlayerStatus.DeviationBonus - Config.RATIO_BONUS) + "% → " + PlayerManager.instance.PlayerStatus.DeviationBonus + "%";
            }
        }

        private void Update()
        {

        }

        /// <summary>
        /// The minigame event is ended before the setback prologue starts. The item path only
        /// starts its prologue.
        /// </summary>
        public void ClickEventRoninStart()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);

            if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.MINI_GAME.ToInt())
            {
                MiniGameManager.instance.EventEnd();
                EventManager.instance.EventStart(EventManager.EventTypeEnum.SETBACK_MINI_GAME_PROLOGUE);
            }
            else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.SETBACK_ITEM_STATUS.ToInt())
            {
                EventManager.instance.EventStart(EventManager.EventTypeEnum.SETBACK_ITEM_PROLOGUE);
            }

        }
    }
}
