/// -------------------------------------------------
/// <summary>
/// Mini game select controller. 
/// </summary>
/// -------------------------------------------------
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Solleren
{
    /// -------------------------------------------------
    /// <summary>
    /// Mini game select controller. 
    /// </summary>
    /// -------------------------------------------------
    public class MiniGameGameSelectController : MonoBehaviour
    {
        #region Field

        /// <summary>
        /// The university name text.
        /// </summary>
        public Text UniversityNameText;

        /// <summary>
        /// The stage text.
        /// </summary>
        public Text StageText;

        #endregion Field




        #region UnityMethod

        /// -------------------------------------------------
        /// <summary>
        /// Awake this instance.
        /// </summary>
        /// -------------------------------------------------
        private void Awake()
        {
            // Gets the university entry for the current mini game by the Tag on MiniGameManager's
            // class instance. Its Number is a zero-based index into the sprites loaded from
            // "universities_Dither", so Number must lie within that array. The Image is found at
            // child position 1, so reordering this object's children breaks the lookup.
            transform.GetChild(1).GetComponent<Image>().sprite = (LoadData.LoadMultiple("universities_Dither"))[StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Number];
            UniversityNameText.text = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Name;
            // Number is zero-based, so the label adds one: Number 0 shows "Stage1".
            StageText.text = "Stage" + (StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Number + 1).ToString();
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "合格率：" + StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Ratio + "％";

            // Ratio is a percentage, so dividing by 100 gives the bar's x scale while y and z stay
            // at 1; e.g. Ratio 35 gives 0.35. The bar is reached through fixed child positions 3,
            // 1, 0, the same panel whose child 0 holds the percentage text above.
            float _ratio = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Ratio / 100f;
            transform.GetChild(3).GetChild(1).GetChild(0).localScale = new Vector3(_ratio, 1f, 1f);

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
        }


        #endregion UnityMethod




        #region DelegateCallMethod

        /// -------------------------------------------------
        /// <summary>
        /// Clicks the event mini game start.
        /// </summary>
        /// -------------------------------------------------
        public void ClickEventMiniGameStart()
        {
            // 決定音SE
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.RESULT);
            // Plays the confirm sound, then hands control to MiniGameManager with the GAME_START
            // event; this controller does nothing else to start the game.
            MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.GAME_START);
        }

        #endregion DelegateCallMethod
    }
}
