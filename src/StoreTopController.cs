/*
 * Store entry screen: it shows the player's coin total once on Awake and routes each button to
 * StoreManager, either opening a list by type or ending the store event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    public class StoreTopController : MonoBehaviour
    {
        public Text CoinText;

        private void Awake()
        {
            // Read once at Awake, so later coin changes are not shown until the screen is created
            // again.
            CoinText.text = PlayerManager.instance.PlayerStatus.Coin.ToString();
        }

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }

        public void ClickEventBack()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            // Ends the store event instead of opening another store screen.
            StoreManager.instance.EventEnd();
        }

        public void ClickEventUniversity()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            // Each list button passes its own store type to EventStart.
            StoreManager.instance.EventStart(StoreManager.EventTypeEnum.UNIVERSITY);
        }

        public void ClickEventItem()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            StoreManager.instance.EventStart(StoreManager.EventTypeEnum.ITEM);
        }

        public void ClickEventItemCount()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            StoreManager.instance.EventStart(StoreManager.EventTypeEnum.ITEM_COUNT);
        }
    }
}
