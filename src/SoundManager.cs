/*
 * Plays background music and sound effects through two AudioSources. Clips are chosen by enum
 * value as indices into musics and efectes, so each array's order must match its enum. The mute
 * state is saved to PlayerPrefs and applied to both sources. Music pitch and volume for each track
 * come from the "Sound" JSON loaded in Awake.
 */
using System;
using UnityEngine;
using System.Globalization;

namespace Solleren
{
    public class SoundManager : MonoBehaviour
    {
        //SoundManager自身
        private static SoundManager _instance;

        //必要なのでＰｕｂｌｉｃ型で宣言
        public AudioSource musicSource;
        public AudioSource efecteSource;

        /// <summary>
        /// シーンによって変わるbackground用のサウンド
        /// </summary>
        public enum MusicTypeEnum
        {
            MAIN,
            FEVER,
            QUIZ,
        }

        //ここにmusicをアタッチする
        public AudioClip[] musics;

        /// <summary>
        /// 頻繁におこるclickするときに指定するサウンド
        /// </summary>
        public enum EfectTypeEnum
        {
            //全体でのclick
            BUTTON,
            //試験の結果で成功、失敗
            RESULT,
            TALK_TAP,
            QUIZ_CORRECT,
            QUIZ_INCORRECT,
            LAUGH,
            CAMERA,
            CHARA_TAP,
            ITEM,
            COIN,
            IMPACT,
            TUTORIAL_TAP,
            CHREE,
        }

        //ここにefectをアタッチする
        public AudioClip[] efectes;

        public static SoundManager instance
        {
            get
            {
                // Finds the GameObject named "SoundManager" on first use and caches its component;
                // if that object is absent, this throws.
                _instance = _instance ?? (_instance = GameObject.Find("SoundManager").GetComponent<SoundManager>());
                return _instance;
            }
        }
        /// <summary>
        /// Only the starting music volume; PlayMusic replaces it with the JSON value whenever the
        /// clip changes.
        /// </summary>
        private static float MUSIC_VOLUME = 0.2f;

        private static bool isMute;

        private static JsonNode soundJson;

        void Awake()
        {
            // The IsMute setter uses musicSource, so both AudioSources must be assigned before
            // Awake runs.
            IsMute = Convert.ToBoolean(PlayerPrefs.GetString("IsMute", "false"));
            SoundJson = LoadData.LoadJson("Sound");

            musicSource.volume = MUSIC_VOLUME;
            efecteSource.pitch = float.Parse(SoundJson["effect"]["pitch"].Get<string>(), CultureInfo.InvariantCulture);
            // PlayEfect sets its own volume on every call, so this JSON volume applies only until
            // the first effect plays.
            efecteSource.volume = float.Parse(SoundJson["effect"]["volume"].Get<string>(), CultureInfo.InvariantCulture);
        }

        // Use this for initialization
        void Start()
        {
            if (!IsMute)
            {
                PlayMusic(MusicTypeEnum.MAIN);
            }
            else
            {
                musicSource.mute = false;
            }
        }

        void Update()
        {

        }

        public bool IsMute
        {
            get { return isMute; }
            set
            {
                isMute = value;
                // Every assignment is saved, so the next launch starts with the same mute state.
                PlayerPrefs.SetString("IsMute", value.ToString());
                musicSource.mute = value;

                if (!value)
                {
                    musicSource.Play();
                }

                efecteSource.mute = value;
            }
        }
        public JsonNode SoundJson
        {
            get { return soundJson; }
            set
            {
                if (value.GetType() == typeof(JsonNode))
                {
                    soundJson = value;
                }
            }
        }
        /// <summary>
        /// background用のサウンドを再生する
        /// </summary>
        public void PlayMusic(MusicTypeEnum type)
        {
            AudioClip clip = musics[(int)type];

            // The JSON pitch and volume for the track, for example "music"[2] for QUIZ, are
            // applied only when the clip changes. Requesting the current clip only restarts it if
            // it has stopped.
            if (clip != musicSource.clip)
            {
                musicSource.clip = clip;
                musicSource.pitch = float.Parse(SoundJson["music"][(int)type]["pitch"].Get<string>(), CultureInfo.InvariantCulture);
                musicSource.volume = float.Parse(SoundJson["music"][(int)type]["volume"].Get<string>(), CultureInfo.InvariantCulture);

                if (!IsMute)
                {
                    musicSource.Play();
                }
            }
            else
            {
                if (!musicSource.isPlaying && !IsMute)
                {
                    musicSource.Play();
                }
            }
        }
        public void PlayEfect(EfectTypeEnum type)
        {
            AudioClip clip = efectes[(int)type];

            // BUTTON and TALK_TAP play at 0.15; every other effect plays at 0.3.
            if (type == EfectTypeEnum.TALK_TAP || type == EfectTypeEnum.BUTTON)
            {
                efecteSource.volume = 0.15f;
            }
            else
            {
                efecteSource.volume = 0.3f;
            }

            if (clip != efecteSource.clip)
            {
                efecteSource.clip = clip;
            }
            // The clip is still assigned while muted, so the next unmuted call plays the correct
            // sound.
            if (!IsMute)
            {
                efecteSource.Play();
            }

        }
    }
}
