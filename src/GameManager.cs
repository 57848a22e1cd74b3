/*
 * Tracks the app lifecycle. Awake marks the startup phase and records the launch time. Start
 * initialises the player, ends the startup phase after ten frames, ends the splash wait after a
 * configured delay, and then saves PlayerPrefs on a fixed period. Pause, resume and quit record
 * tick timestamps, some of them kept in PlayerPrefs, which ItemManager uses to measure time away.
 * GameOver resets the player to level zero and redraws the floor.
 */
using UnityEngine;
using System.Collections;
using Solleren;
using Pathfinding;
using DarkTonic.MasterAudio;
using UnityEngine.UI;

namespace Solleren
{

    public class GameManager : MonoBehaviour
    {
        private static GameManager _instance = null;
        public static GameManager instance
        {
            get
            {
                _instance = _instance ?? GameObject.Find("GameManager").GetComponent<GameManager>();
                return _instance;
            }
        }


        /// <summary>
        /// Timestamps are DateTime ticks, in 100 ns units. The pause and quit properties also store
        /// their values in PlayerPrefs as strings.
        /// </summary>
        private static long onAwakeTime;
        private static long onPauseTime;
        private static long onPauseAwakeTime;
        private static long onQuitTime;


        /// <summary>
        /// Static, so these flags are shared by every GameManager and outlive it.
        /// </summary>
        private static bool isAwake;
        private static bool isSplashEnded;


        void Awake()
        {
            // IsAwake stays true through the startup frames, so pause callbacks that arrive during
            // launch are ignored.
            IsAwake = true;
            IsPause = false;

            IsSplashEnded = false;
            OnAwakeTime = System.DateTime.Now.Ticks;

            Screen.orientation = ScreenOrientation.Portrait;

            SoundManager.instance.musicSource.mute = false;
        }

        private int startupFrameCount = 10;
        // Use this for initialization
        IEnumerator Start()
        {

            PlayerManager.instance.InitPlayer();

            int frameCount = 0;
            // Waits ten end-of-frame points before startup counts as over.
            while (frameCount < startupFrameCount)
            {
                yield return new WaitForEndOfFrame();
                frameCount++;
            }

            IsAwake = false;

            // Taps gated on IsSplashEnded stay ignored for this delay.
            yield return new WaitForSeconds(Config.UNITY_SPLASH_TIME);

            IsSplashEnded = true;

            // This loop never ends. Each pass records the current time as the quit time before
            // saving, so after an abrupt exit the stored value trails the real exit by up to about
            // one SAVE_QUIT_TIME period.
            while (true)
            {
                OnQuitTime = System.DateTime.Now.Ticks;
                PlayerPrefs.Save();
                yield return new WaitForSeconds(Config.SAVE_QUIT_TIME);
            }
        }

        void OnApplicationPause(bool isPause)
        {
            if (!IsAwake)
            {//起動直後は無視する
                IsPause = isPause;

                if (isPause)
                {//Pauseされた時
                    // A pause is also saved as a quit time, so an exit while paused still leaves a
                    // recent value for the next launch.
                    OnPauseTime = System.DateTime.Now.Ticks;
                    OnQuitTime = System.DateTime.Now.Ticks;
                    PlayerPrefs.Save();
                }
                else
                {//開始した時
                    // Kept in memory only. ItemManager's resume handler subtracts the stored pause
                    // time from it.
                    OnPauseAwakeTime = System.DateTime.Now.Ticks;
                }
            }
        }

        void OnApplicationQuit()
        {
            IsPause = false;
            OnQuitTime = System.DateTime.Now.Ticks;
            PlayerPrefs.Save();
        }

        ///ゲームオーバーの一連の流れ
        public void GameOver()
        {
            // Order matters. The level is reset first, so both starting deviations come from the
            // level-zero entry. MaxDeviation takes the deviation reached in this run.
            PlayerManager.instance.PlayerStatus.Level = (int)CharacterClass.LevelEnum.LV00;
            PlayerManager.instance.PlayerStatus.DeadCount++;
            PlayerManager.instance.PlayerStatus.MaxDeviation = PlayerManager.instance.PlayerStatus.CurrentDeviation;
            PlayerManager.instance.PlayerStatus.CurrentDeviation = PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level].Deviation;
            PlayerManager.instance.PlayerStatus.PreviousDeviation = PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level].Deviation;
            // The bonus grows by RATIO_BONUS with each game over.
            PlayerManager.instance.PlayerStatus.DeviationBonus = PlayerManager.instance.PlayerStatus.DeviationBonus + Config.RATIO_BONUS;

            FloorManager.instance.FloorSetup(FloorManager.EventTypeEnum.HOME);

            //Playerを作り直す
            PlayerManager.instance.InitPlayer();

            //レベル等を更新
            FloorManager.instance.RefreshFloorHeaderAll();
        }

        public bool IsAwake
        {
            get
            {
                return isAwake;
            }
            set
            {
                isAwake = value;
            }
        }

        public bool IsPause
        {
            get
            {
                // Stored as a string; a missing key reads as false.
                return bool.Parse(PlayerPrefs.GetString("IsPause", "false"));
            }
            set{
                PlayerPrefs.SetString("IsPause", value.ToString());
            }
        }

        public bool IsSplashEnded
        {
            get
            {
                return isSplashEnded;
            }
            set
            {
                // One-way latch: once the value is true, setting false is ignored.
                if (!isSplashEnded && value)
                {//false=>true切替のみ受け付ける
                    isSplashEnded = value;
                }
            }
        }

        public long OnAwakeTime
        {
            get
            {
                return onAwakeTime;
            }
            set
            {
                onAwakeTime = value;
            }
        }

        public long OnPauseTime
        {
            get
            {
                onPauseTime = long.Parse(PlayerPrefs.GetString("OnPauseTime", "0"));
                return onPauseTime;
            }
            set
            {
                PlayerPrefs.SetString("OnPauseTime", value.ToString());
                onPauseTime = value;
            }
        }
        public long OnPauseAwakeTime
        {
            get
            {
                return onPauseAwakeTime;
            }
            set
            {
                onPauseAwakeTime = value;
            }
        }

        public long OnQuitTime
        {
            get
            {
                // A missing key yields the current time, so the first launch computes zero or
                // slightly negative offline time, which spawns no items.
                onQuitTime = long.Parse(PlayerPrefs.GetString("OnQuitTime", System.DateTime.Now.Ticks.ToString()));
                return onQuitTime;
            }
            set
            {
                PlayerPrefs.SetString("OnQuitTime", value.ToString());
                onQuitTime = value;
            }
        }
    }
}
