/*
 * Runs the mini game exam event and keeps a count of exam attempts. The count refills by one every
 * Config.EXAM_EXCUTE_CURE_TIME seconds, up to Config.EXAM_EXCUTE_COUNT_LIMIT. While the app runs,
 * a one-second coroutine does the refilling; after the app was closed or paused,
 * SetExamExcuteCureByTimeSpan credits the elapsed seconds in one step. EventStart records the
 * event type, builds a random university exam for TALK through InitUniversity, then replaces the
 * mini game UI. EventEnd removes that UI and hands control back to EventManager. The count and the
 * carried-over seconds are saved to PlayerPrefs, and most fields are static, so every access
 * through the instance shares them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Solleren
{
    public class MiniGameManager : MonoBehaviour
    {
        /// <summary>
        /// ミニゲーム試験イベントタイプ
        /// </summary>
        public enum EventTypeEnum
        {
            TOP,
            GAME_SELECT,
            GAME_START,
            GAME_EXAM_RESULT,
            GAME_SUCCESS,
            GAME_FAILURE,
            GAME_ALL_COMPLETE,
            GAME_STATUS_RESULT,
            TALK,
        }

        private static MiniGameManager _instance;

        /// <summary>
        /// Finds the GameObject named "MiniGameManager" on first use and caches its component; if
        /// no such object exists, GetComponent is called on null and throws.
        /// </summary>
        public static MiniGameManager instance
        {
            get
            {
                _instance = _instance ?? (_instance = GameObject.Find("MiniGameManager").GetComponent<MiniGameManager>());
                return _instance;
            }
        }

        [SerializeField]
        private Transform MiniGameParent;
        [Space]
        [SerializeField]
        private GameObject[] MiniGameGOs;
        [Space]
        //ミニゲーム関連のcanvas
        private static Canvas MiniGameCanvasInstance;
        /// <summary>
        /// Rebuilt by InitUniversity; InitMiniGameUI reads its Tag for the TALK event, so it must
        /// be built first.
        /// </summary>
        public MiniGameClass MiniGameClassInstance;
        /// <summary>
        /// These three setters ignore invalid input rather than clamp it: negative counts and
        /// ratios, and deviations of -1 or less, leave the old value.
        /// </summary>
        private static int examinationTrueCount;//正答数
        private static double examinationDeviation;//偏差値
        private static int examinationRatio;//合格率

        private const string IS_COMPLEATED_EXAM = "IsCmpExm";

        /// <summary>
        /// -1 means no mini game event is active; EventStart sets it and EventEnd puts it back.
        /// </summary>
        private static int eventTypeVal = -1;
        public int EventTypeVal
        {
            get { return eventTypeVal; }
            set { eventTypeVal = value; }
        }

        /// <summary>
        /// examExcuteCount is the number of attempts available; examExcuteCuredSec is the seconds
        /// gathered toward the next refill.
        /// </summary>
        private static int examExcuteCount;
        private static int examExcuteCuredSec;

        /// <summary>
        /// Holds the running enumerator so that StopCoroutine can target the same object that
        /// StartCoroutine was given.
        /// </summary>
        IEnumerator examExcuteCureCoroutine;

        /// <summary>
        /// True while the refill coroutine runs; the ExamExcuteCount setter checks it so that it
        /// doesn't start a second refill.
        /// </summary>
        private static bool IsExamExcuteCure;

        private void Awake()
        {
            // Made here so that the StopCoroutine calls in OnApplicationPause and the
            // ExamExcuteCount setter have a non-null reference before any refill has started.
            examExcuteCureCoroutine = ExamExcuteCureCoroutine();
        }

        // Use this for initialization
        void Start()
        {
           
            // OnAwakeTime and OnQuitTime are divided by TicksPerSecond, which turns .NET ticks (100
            // ns each) into whole seconds; e.g. 36,000,000,000 ticks gives 3600 s.
            long spanTime = (GameManager.instance.OnAwakeTime - GameManager.instance.OnQuitTime) / TimeSpan.TicksPerSecond;
            // Credits the time since the last quit before play begins; the final setter call also
            // starts the refill coroutine if the count is below the limit.
            SetExamExcuteCureByTimeSpan(spanTime);
            


        }
        /// <summary>
        /// アプリケーションが停止もしくは再始動したときに呼ばれます。
        /// </summary>
        /// <param name="isPause">アプリが停止したら、True。アプリが復帰したら、False</param>
        /// <returns></returns>
        private IEnumerator OnApplicationPause(bool isPause)
        {
            // The pause and resume bookkeeping runs only while GameManager.instance.IsAwake is
            // false.
            if (!GameManager.instance.IsAwake)
            {
                //アプリが停止したときに呼ばれる
                if (isPause)
                {
                    // Stops refilling during the pause; the time spent paused is credited once on
                    // resume from the two timestamps.
                    StopCoroutine(examExcuteCureCoroutine);

                    IsExamExcuteCure = false;

                    // Only the partial seconds need saving here, because the ExamExcuteCount
                    // setter already saves the count on every change.
                    PlayerPrefs.SetInt("examExcuteCuredSec", ExamExcuteCuredSec);
                    PlayerPrefs.Save();

                }
                //アプリが復帰したときに呼ばれる
                else
                {
                    long pauseSpanTime = (GameManager.instance.OnPauseAwakeTime - GameManager.instance.OnPauseTime) / TimeSpan.TicksPerSecond;
                    // Adds the paused seconds to the saved progress; it ends by setting
                    // ExamExcuteCount, which restarts the coroutine when the count is below the
                    // limit.
                    SetExamExcuteCureByTimeSpan(pauseSpanTime);



                }
            }

            // Unity lets OnApplicationPause be a coroutine; everything above runs right away,
            // before this first yield.
            yield break;
        }
        /// <summary>
        /// アプリが終了したときに呼ばれます。
        /// </summary>
        void OnApplicationQuit()
        {
            // Stores the partial seconds so that the next Start can add the time since quitting to
            // them.
            PlayerPrefs.SetInt("examExcuteCuredSec", ExamExcuteCuredSec);
        }

        public int ExamExcuteCount
        {
            get { return examExcuteCount; }
            set
            {
                // A negative value is dropped entirely: nothing is saved and no coroutine is
                // touched.
                if (0 <= value)
                {

                    if (value < Config.EXAM_EXCUTE_COUNT_LIMIT && !IsExamExcuteCure)
                    {
                        // A used enumerator can't be restarted, so a fresh one is made each time.
                        // With a limit of 5 and a count of 3, the coroutine raises the count to 4
                        // and this branch starts the next refill.
                        StopCoroutine(examExcuteCureCoroutine);
                        examExcuteCureCoroutine = ExamExcuteCureCoroutine();
                        StartCoroutine(examExcuteCureCoroutine);
                    }
                    else if (Config.EXAM_EXCUTE_COUNT_LIMIT <= value)
                    {
                        // At or above the limit, refilling stops and partial progress is cleared,
                        // so a full count never carries extra seconds.
                        StopCoroutine(examExcuteCureCoroutine);
                        IsExamExcuteCure = false;
                        ExamExcuteCuredSec = 0;
                    }

                    // Saved to PlayerPrefs before the field is updated, so
                    // SetExamExcuteCureByTimeSpan later reads the latest count.
                    PlayerPrefs.SetInt("examExcuteCount", value);
                    PlayerPrefs.Save();
                    examExcuteCount = value;
                }

            }
        }
        public int ExamExcuteCuredSec
        {
            get { return examExcuteCuredSec; }
            set { examExcuteCuredSec = value; }
        }
        public int ExaminationTrueCount
        {
            get { return examinationTrueCount; }
            set
            {
                if (0 <= value)
                {
                    examinationTrueCount = value;
                }
            }
        }
        public double ExaminationDeviation
        {
            get { return examinationDeviation; }
            set
            {
                if (-1 < value)
                {
                    examinationDeviation = value;
                }
            }
        }
        public int ExaminationRatio
        {
            get { return examinationRatio; }
            set
            {
                if (0 <= value)
                {
                    examinationRatio = value;
                }
            }
        }
        public bool IsCompletedExam
        {
            // Stored as the text of a bool with false as the default, so bool.Parse always gets
            // "True" or "False". The setter writes only true, so this property can never clear the
            // flag once it is set.
            get { return bool.Parse(PlayerPrefs.GetString(IS_COMPLEATED_EXAM, false.ToString())); }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetString(IS_COMPLEATED_EXAM, value.ToString());
                }
            }
        }
        /// <summary>
        /// イベント開始処理
        /// </summary>
        /// <param name="type">ミニゲーム試験イベントタイプ</param>
        public void EventStart(EventTypeEnum type)
        {
            // Every enum member is 0 or more, so this check only rejects negative integers cast to
            // the enum.
            if ((int)type > -1)// 設定パラメーターが範囲内の値だったら
            {

                // Recorded before the UI is built; EventEnd checks this value to decide whether to
                // tear down.
                EventTypeVal = (int)type;

                switch (type)
                {
                    case EventTypeEnum.TOP:

                        // While the tutorial is unfinished, the tutorial overlay is hidden and the
                        // tutorial moves on to its MINI_GAME step.
                        if (!TutorialManager.instance.IsTutorialEnded)
                        {
                            TutorialManager.instance.SwitchTutorialVisible(false);
                            TutorialManager.instance.EventStart(TutorialManager.EventTypeEnum.MINI_GAME);
                        }

                        break;
                    case EventTypeEnum.TALK:


                        // InitUniversity must run before InitMiniGameUI below, which reads
                        // MiniGameClassInstance.Tag to choose the talk data.
                        InitUniversity();
                        FloorManager.instance.FloorSetup(FloorManager.EventTypeEnum.MINI_GAME);


                        break;
                    case EventTypeEnum.GAME_SELECT:

                        break;
                    case EventTypeEnum.GAME_START:

                        break;
                    case EventTypeEnum.GAME_EXAM_RESULT:

                        break;
                    case EventTypeEnum.GAME_SUCCESS:

                        break;
                    case EventTypeEnum.GAME_FAILURE:

                        break;
                    case EventTypeEnum.GAME_STATUS_RESULT:

                        break;
                    case EventTypeEnum.GAME_ALL_COMPLETE:

                        break;
                    default:
                        break;
                }

                // Runs for every event type, after any type-specific setup in the switch.
                InitMiniGameUI(type);
            }
        }
        /// <summary>
        /// イベント終了時に呼ばれる関数
        /// </summary>
        public void EventEnd()
        {
            // When no event is active this does nothing, so a second EventEnd call has no effect.
            if (EventTypeVal > -1)
            {
                FloorManager.instance.RefreshFloorHeaderAll();

                RemoveMiniGameUI();
                EventManager.instance.EventEnd();
                EventTypeVal = -1;
            }


        }

        /// <summary>
        /// ミニゲームUIを生成
        /// </summary>
        /// <param name="type">ミニゲーム試験イベントタイプ</param>
        private void InitMiniGameUI(EventTypeEnum type)
        {

            // Clears any earlier UI first, so only one mini game screen exists at a time.
            RemoveMiniGameUI();
            //ステータス結果の場合は、0F結果のcanvasを利用
            if (type == EventTypeEnum.GAME_STATUS_RESULT)
            {
                //キャンバス生成
                MiniGameCanvasInstance = Instantiate(EventManager.instance.SetbackStatusCanvas, new Vector3(0, 0, 0), Quaternion.identity) as Canvas;
            }
            else if (type == EventTypeEnum.TALK)
            {
                // TALK makes no UI here; EventManager builds the talk event from the entry
                // selected by the chosen university's Number.
                EventManager.instance.InitTalkEvent(LoadData.LoadMultiple("universities_Dither")[StoreManager.instance.UniversityDictionary[instance.MiniGameClassInstance.Tag].Number]);


            }
            else
            {
                // For example, GAME_START (2) instantiates MiniGameGOs[2]. SetParent with false
                // keeps the prefab's local layout instead of its world position.
                GameObject inst = Instantiate(MiniGameGOs[(int)type]);
                inst.transform.SetParent(MiniGameParent, false);
            }
        }
        /// <summary>
        /// ミニゲームUIを削除
        /// </summary>
        private void RemoveMiniGameUI()
        {
            if (MiniGameCanvasInstance != null)
            {
                // Destroy is deferred until the end of the frame; clearing the field at once stops
                // a later call from destroying the same canvas twice.
                Destroy(MiniGameCanvasInstance.gameObject);
                MiniGameCanvasInstance = null;
            }

            foreach (Transform item in MiniGameParent)
            {
                // Destroying children while iterating is fine here, because Unity removes the
                // objects only after the current frame.
                Destroy(item.gameObject);
            }

            // Releases assets that are no longer referenced after the UI was destroyed; Unity does
            // this asynchronously.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 大学初期化メソッド
        /// </summary>
        private void InitUniversity()
        {
            //広告をhide
            ThirdPartyManager.instance.HideBannerAd();

            // Cleared before rebuilding, so a failure below leaves no stale exam behind.
            MiniGameClassInstance = null;
            //大学クラスからtagを取得（まだ合格してない）
            List<string> tags = new List<string>();
            //合格経験があり、判定の合格率に達したtagList
            List<string> experiencedTags = new List<string>();
            //試験問題JSON
            var json = LoadData.LoadJson("MiniGameExamination");
            //合格率判定のJson
            JsonNode universitiesJson = LoadData.LoadJson("universities");
            //判定に使う合格率を入手
            int SuccessRatio = (int)universitiesJson["ratios"][3]["ratio"].Get<long>();

            
            //Tagに基づいた大学データの作成
            foreach (var tag in StoreManager.instance.UniversityDictionary.Keys)//class List<UniversityClass>
            {
                // Only universities with IsHaveTag count. Those already passed with a Ratio at or
                // above the threshold go to experiencedTags; the rest go to tags.
                UniversityClass university = StoreManager.instance.UniversityDictionary[tag];

                //登録されているタグのみ代入
                if (university.IsHaveTag)
                {
                    //試験合格判定
                    if (university.IsSuccessExperienced && SuccessRatio <= university.Ratio)
                    {
                        experiencedTags.Add(university.Tag);
                    }
                    else
                    {
                        tags.Add(university.Tag);
                    }
                }
            }

            //未合格のTagを優先する
            string inputTag = string.Empty;
            // Universities not yet passed are picked first. At least one university must have
            // IsHaveTag, or indexing the empty experiencedTags list throws.
            if (0 < tags.Count)
            {
                int random = UnityEngine.Random.Range(0, tags.Count);
                inputTag = tags[random];
            }
            else
            {
                int random = UnityEngine.Random.Range(0, experiencedTags.Count);
                inputTag = experiencedTags[random];
            }

            //MiniGameのJson情報を取得し、Jsonクラスの頭に付ける
            JsonNode universityJson = json[inputTag];
            MiniGameClassInstance = new MiniGameClass(inputTag);

            //試験問題
            List<ExaminationClass> examinationClassList = new List<ExaminationClass>();

            #region　◆問題作成、シャッフル処理
            // Builds the indices 0 to n-1, then swaps each position with a random one. The result
            // is a permutation, so no question repeats.
            int jsonQuestionCount = universityJson["examinations"].Count;

            System.Random rnd = new System.Random();

            //問題インデックスを作成　"0,1,2,3..."
            int[] numArray = new int[jsonQuestionCount];
            for (int i = 0; i < numArray.Length; i++)
            {
                numArray[i] = i;
            }
            //リスト全体をシャッフル
            for (int i = 0; i < numArray.Length; i++)
            {
                //どこのリストをシャッフルするか
                int j = rnd.Next(jsonQuestionCount);
               
                //交換したいリストindexを変数に格納
                int tmp = numArray[j];
                // indexのみ交換
                numArray[j] = numArray[i];
                numArray[i] = tmp;
            }

            //使う問題のＪsonの数（最大4問）
            int actualQuestionCount = jsonQuestionCount >= 4 ? 4 : jsonQuestionCount;

            for (int i = 0; i < actualQuestionCount; i++)
            {
                JsonNode examinationJson = universityJson["examinations"][numArray[i]];

                string question = examinationJson["question"].Get<string>();
                ExaminationClass examination = new ExaminationClass(question);

                List<AnswerClass> answerClassList = new List<AnswerClass>();

                //一つの問題の回答数を取得
                int jsonAnswerCount = examinationJson["answers"].Count;

                //回答の数値順のリスト 
                //例 - 0,1,2,3
                int[] answerArray = new int[jsonAnswerCount];
                for (int j = 0; j < answerArray.Length; j++)
                {
                    answerArray[j] = j;
                }
                //回答をシャッフル
                for (int j = 0; j < answerArray.Length; j++)
                {
                    //どこのリストをシャッフルするか
                    int j2 = rnd.Next(jsonAnswerCount);

                    //交換したいリストのindexを変数格納
                    int tmpAnswer = answerArray[j2];
                    //[j]と交換
                    answerArray[j2] = answerArray[j];
                    answerArray[j] = tmpAnswer;
                }

                //使う回答の数（最大4つ）
                int actualAnswerCount = jsonAnswerCount >= 4 ? 4 : jsonAnswerCount;

                // Answers go through the same shuffle and four-item cap as questions, so their
                // order differs on each exam.
                for (int j = 0; j < actualAnswerCount; j++)
                {
                    JsonNode answerJson = examinationJson["answers"][answerArray[j]];

                    //取得した回答をanswerClassの変数に格納
                    string answer = answerJson["answer"].Get<string>();
                    AnswerClass answerClass = new AnswerClass(answer);

                    //合格ランク
                    answerClass.AnswerResult = Convert.ToBoolean(answerJson["answerResult"].Get<string>());
                    //合格率
                    answerClass.Ratio = (int)answerJson["ratio"].Get<long>();
                    //偏差値
                    answerClass.Deviation = Double.Parse(answerJson["deviation"].Get<string>(), CultureInfo.InvariantCulture);

                    answerClassList.Add(answerClass);
                }

                examination.AnswerClassList = answerClassList;

                examinationClassList.Add(examination);
            }

            #endregion

            MiniGameClassInstance.ExaminationClassList = examinationClassList;

            #region　◆会話リストを作成
            JsonNode talksJson = LoadData.LoadJson("MiniGameTalk");

            // Replaces EventManager's talk list, then picks one talk at random for the same tag;
            // MiniGameTalk must have an entry for inputTag.
            EventManager.instance.TalksClassList = new List<TalkClass>();

            int talksCount = talksJson[inputTag]["talks"].Count;
            int randomTalk = UnityEngine.Random.Range(0, talksCount);
            JsonNode selectedTalkJson = talksJson[inputTag]["talks"][randomTalk]["talk"];
            EventManager.instance.InitTalkList(selectedTalkJson);
            #endregion
        }

        /// <summary>
        /// 試験実行可能回数を1秒ごとに回復するコルーチン
        /// </summary>
        /// <returns></returns>
        private IEnumerator ExamExcuteCureCoroutine()
        {
            // Set on the first MoveNext, which StartCoroutine runs at once.
            IsExamExcuteCure = true;

            while (true)
            {
                // Resumes from the saved seconds. With a cure time of 60 and 58 seconds stored, it
                // counts to 59 and 60, waiting one second each time, then adds one attempt.
                if (Config.EXAM_EXCUTE_CURE_TIME <= ExamExcuteCuredSec)
                {
                    // Cleared before the count is raised, so the setter sees no running refill and
                    // starts the next one while the count is below the limit.
                    IsExamExcuteCure = false;
                    ExamExcuteCuredSec = 0;
                    ExamExcuteCount++;
                
                    yield break;

                }
                else
                {
                    ExamExcuteCuredSec++;

                    yield return new WaitForSeconds(1.0f);

                }
            }
        }


        private void SetExamExcuteCureByTimeSpan(long spanTime)
        {
            //受験のクールダウンの秒数
            int examExcuteCuredSec = PlayerPrefs.GetInt("examExcuteCuredSec", 0);
            //受験回数
            int examExcuteCount = PlayerPrefs.GetInt("examExcuteCount", Config.EXAM_EXCUTE_COUNT_LIMIT);

            //回復回数と経過時間
            int cureCount = (int)(spanTime / Config.EXAM_EXCUTE_CURE_TIME);      //回復回数
            // With a cure time of 600 and spanTime 1500, cureCount is 2 and cureTime is 300.
            int cureTime = (int)(spanTime % Config.EXAM_EXCUTE_CURE_TIME);       //回復経過時間

            // With a limit of 5, count 2, 400 seconds saved, spanTime 1500 and a cure time of 600:
            // the count becomes 4, the seconds 700, which gives 1 more attempt and 100 seconds
            // left. The count is then 5, it is capped, and the seconds reset to 0.
            if (examExcuteCount < Config.EXAM_EXCUTE_COUNT_LIMIT)
            {
                //回復回数を上限まで足して上限以内だったら
                examExcuteCount += cureCount;

                if (examExcuteCount < Config.EXAM_EXCUTE_COUNT_LIMIT)
                {
                    //回復経過時間を足す
                    examExcuteCuredSec += cureTime;

                    int addCureCount = examExcuteCuredSec / Config.EXAM_EXCUTE_CURE_TIME;
                    int addCureTime = examExcuteCuredSec % Config.EXAM_EXCUTE_CURE_TIME;

                    examExcuteCount += addCureCount;
                    examExcuteCuredSec = addCureTime;
                }
                //上限を超えたらＭＡＸ
                if (examExcuteCount >= Config.EXAM_EXCUTE_COUNT_LIMIT)
                {
                    examExcuteCount = Config.EXAM_EXCUTE_COUNT_LIMIT;
                }
            }
            //上限に達してたら回復時間は消費せず、０にする
            if (examExcuteCount >= Config.EXAM_EXCUTE_COUNT_LIMIT)
            {
                // A full count keeps no partial progress, which matches the limit branch of the
                // ExamExcuteCount setter.
                examExcuteCuredSec = 0;
            }

            // The seconds are set before the count, because the count setter may start the
            // coroutine, which continues from ExamExcuteCuredSec, or may reset it at the limit.
            ExamExcuteCuredSec = examExcuteCuredSec;
            ExamExcuteCount = examExcuteCount;
        }
    }
}
