/*
 * Displays a talk event as a column of speech bubbles built in Awake from
 * EventManager.TalksClassList, with player lines on the right and everyone else on the left. Each
 * NextTalk tap scrolls the column up by one node height with iTween. After a few extra scroll
 * steps, CompleteHandler starts whatever follows the current event type. Taps are locked while a
 * scroll runs, through the static isTouch flag, which the tween's completion callback releases.
 * Lines marked IsShowImage fade in one thumbnail, chosen by event type, whose sprite SetThumbanil
 * assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;


namespace Solleren
{
    /// <summary>
    /// 会話イベントのセリフを順に表示する
    /// </summary>
    public class TalkEventController : MonoBehaviour
    {
        [SerializeField] GameObject TalkLeftNode;
        [SerializeField] GameObject TalkRightNode;
        [SerializeField] Image TutorialThumbanilImage;
        [SerializeField] Image ItemThumbanilImage;
        [SerializeField] Image ExamThumbanilImage;
        [SerializeField] Image CharacterThumbanilImage;
        [SerializeField] Image FeverThumbnailImage;
        [SerializeField] Transform NodeParent;
        [SerializeField] public Image ShadowImage;

        /// <summary>
        /// Duration in seconds of each scroll tween.
        /// </summary>
        public float TalkSpanSeccond = 0.2f;

        public Canvas FadeScreenCanvas;
        /// <summary>
        /// These fields are static, so they are shared by every instance. Start resets isTouch,
        /// upPosition and touchCount, and Awake recomputes the two sizes.
        /// </summary>
        private static bool isTouch = true;
        private static Hashtable table;
        private static float upPosition = 0;
        private static int touchCount = 0;
        private static float _nodeAnchorHeight;
        private static float _nodeSpanPix;

        private Image thumbnailImage = null;

        void Awake()
        {
            // One node is a fifth of the parent's anchor height. With anchors from 0 to 1,
            // _nodeAnchorHeight is 0.2. On a 1920 px screen, _nodeSpanPix is 0.2 × 0.22402598 ×
            // 1920, or about 86.0 px.
            RectTransform back = (RectTransform)NodeParent.parent;
            _nodeAnchorHeight = (back.anchorMax.y - back.anchorMin.y) / 5f;
            _nodeSpanPix = _nodeAnchorHeight * 0.22402598f * Screen.height;
            NodeParent.localPosition = new Vector3(0, Config.START_POSITION, 0);
            // Bubbles are parented in list order, so the child order under NodeParent matches
            // TalksClassList.
            foreach (TalkClass _talkcls in EventManager.instance.TalksClassList)
            {
                GameObject clone = null;
                if (_talkcls.Name.Equals("player"))
                {
                    clone = GameObject.Instantiate<GameObject>(TalkRightNode);
                }
                else
                {
                    clone = GameObject.Instantiate<GameObject>(TalkLeftNode);
                }
                // The bubble text must sit at child 0 of child 0 in both prefabs.
                clone.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = _talkcls.Message;
                clone.transform.SetParent(NodeParent, false);
            }

            // All thumbnails start transparent and disabled, and ThumbanilTransEnabled fades one
            // in later. The shadow tint is set only for the fever and level-up talk events.
            ShadowImage.color = Color.clear;
            TutorialThumbanilImage.color = Color.clear;
            ItemThumbanilImage.color = Color.clear;
            ExamThumbanilImage.color = Color.clear;
            CharacterThumbanilImage.color = Color.clear;
            FeverThumbnailImage.color = Color.clear;
            TutorialThumbanilImage.enabled = false;
            ItemThumbanilImage.enabled = false;
            ExamThumbanilImage.enabled = false;
            CharacterThumbanilImage.enabled = false;
            FeverThumbnailImage.enabled = false;
            // Fever gets a translucent white shadow and level-up talks get a dark one. Every other
            // event keeps the shadow clear.
            if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.FEVER.ToInt())
            {
                ShadowImage.color = new Color(1f, 1f, 1f, 0.65f);
            }else if(EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.LEVEL_UP_TALK.ToInt())
            {
                ShadowImage.color = new Color(0f, 0f, 0f, 0.7254902f);
            }

            SoundManager.instance.musicSource.mute = true;
        }

        /// <summary>
        /// Start resets the shared state and waits one frame, then calls NextTalk itself, so the
        /// first line scrolls in without a tap.
        /// </summary>
        IEnumerator Start()
        {
            isTouch = true;
            upPosition = 0;
            touchCount = 0;
            SoundManager.instance.musicSource.mute = true;
            yield return new WaitForEndOfFrame();
            NextTalk();
        }
        void Update()
        {

        }


        /// <summary>
        /// Each accepted tap clears isTouch, and only CompleteHandler sets it back. Taps made while
        /// the column is moving are ignored.
        /// </summary>
        public void NextTalk()
        {
            if (GameManager.instance.IsSplashEnded && isTouch)
            {
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.TALK_TAP);
                isTouch = false;
                if (touchCount < EventManager.instance.TalksClassList.Count)
                {
                    // Each line raises the target by one node height. For example, 0.2 × 1920 =
                    // 384 px per tap.
                    upPosition += _nodeAnchorHeight * Screen.height;
                    if (EventManager.instance.TalksClassList[touchCount].IsShowImage == true)
                    {
                        ThumbanilTransEnabled();
                    }
                }
                else if (touchCount < (EventManager.instance.TalksClassList.Count + Config.MORE_NODE_COUNT))
                {
                    upPosition += _nodeAnchorHeight * Screen.height;
                }

                touchCount += 1;
                table = new Hashtable();
                // The target is a world-space y (islocal is false), offset down by half of
                // _nodeSpanPix.
                table.Add("y", upPosition - _nodeSpanPix / 2);
                table.Add("islocal", false);
                table.Add("time", TalkSpanSeccond);
                table.Add("delay", 0f);
                table.Add("easeType", "linear");
                // iTween calls CompleteHandler on this object by name.
                table.Add("oncomplete", "CompleteHandler");
                table.Add("oncompletetarget", this.gameObject);
                iTween.MoveTo(NodeParent.gameObject, table);
            }
        }

        private void CompleteHandler()
        {
            // Finishing takes one tap beyond the extra steps. With 3 lines and 2 extra steps, the
            // dispatch happens on the 6th move, when touchCount is 6 and 6 > 5. isTouch stays
            // false afterward, so no further taps are accepted.
            if (touchCount > EventManager.instance.TalksClassList.Count + Config.MORE_NODE_COUNT)
            {
                // The branches are checked in order, and the first matching event type decides
                // what follows.
                if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.LEVEL_UP_TALK.ToInt())
                {
                    //勉強し続ければ次の章を解放
                    EventManager.instance.EventStart(EventManager.EventTypeEnum.LEVEL_UP_FADE_IN);
                    SoundManager.instance.musicSource.mute = false;
                }else if(EventManager.instance.EventTypeVal== EventManager.EventTypeEnum.SETBACK_ITEM_TALK.ToInt())
                {
                    EventManager.instance.EventStart(EventManager.EventTypeEnum.SETBACK_ITEM_RESULT);
                }
                else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.TUTORIAL.ToInt())
                {
                    GameObject.Instantiate(FadeScreenCanvas, new Vector3(0, 0, 0), Quaternion.identity);
                }
                else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.FEVER.ToInt())
                {
                    FeverManager.instance.EventStart(FeverManager.EventTypeEnum.TAP);
                    EventManager.instance.DestroyEventCanvasInstance();
                    SoundManager.instance.musicSource.mute = false;
                }
                else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.MINI_GAME.ToInt())
                {
                    MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.GAME_SELECT);
                    EventManager.instance.DestroyEventCanvasInstance();
                    SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.QUIZ);
                    SoundManager.instance.musicSource.mute = false;
                }
                else if (TutorialManager.instance.EventTypeVal == TutorialManager.EventTypeEnum.MINI_GAME.ToInt())
                {
                    GameObject.Instantiate(FadeScreenCanvas, new Vector3(0, 0, 0), Quaternion.identity);
                }
                else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.FAKE_SETBACK_ITEM_TALK.ToInt())
                {
                    EventManager.instance.EventEnd();
                    SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.MAIN);
                    SoundManager.instance.musicSource.mute = false;
                }
                else if(EventManager.instance.EventTypeVal== EventManager.EventTypeEnum.SETBACK_ITEM_PROLOGUE.ToInt() || EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.SETBACK_MINI_GAME_PROLOGUE.ToInt())
                {
                    //フェードアウトCanvasを生成するだけ
                    GameObject.Instantiate(FadeScreenCanvas, new Vector3(0, 0, 0), Quaternion.identity);
                }
                else
                {
                    EventManager.instance.EventEnd();
                    SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.MAIN);
                    SoundManager.instance.musicSource.mute = false;
                }


            }
            else
            {
                isTouch = true;
            }
        }

        /// <summary>
        /// A null sprite is ignored. Only tutorial, item-talk and minigame events take a sprite
        /// here; other types leave the images unchanged.
        /// </summary>
        public void SetThumbanil(Sprite thumbnail = null)
        {
            if (thumbnail != null)
            {
                if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.TUTORIAL.ToInt())
                {
                    TutorialThumbanilImage.sprite = thumbnail;
                }
                else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.FAKE_SETBACK_ITEM_TALK.ToInt() || EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.SETBACK_ITEM_TALK.ToInt())
                {
                    ItemThumbanilImage.sprite = thumbnail;
                }
                else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.MINI_GAME.ToInt())
                {
                    ExamThumbanilImage.sprite = thumbnail;
                }
            }
        }

        /// <summary>
        /// Only one thumbnail is faded in per controller. Once the chosen image is enabled, later
        /// calls return early. Event types without a thumbnail return without enabling anything.
        /// </summary>
        private void ThumbanilTransEnabled()
        {
            if (thumbnailImage != null)
            {
                if (thumbnailImage.enabled) return;
            }
            if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.TUTORIAL.ToInt())
            {
                thumbnailImage = TutorialThumbanilImage;
            }
            else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.FAKE_SETBACK_ITEM_TALK.ToInt() || EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.SETBACK_ITEM_TALK.ToInt())
            {
                thumbnailImage = ItemThumbanilImage;
            }
            else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.MINI_GAME.ToInt())
            {
                thumbnailImage = ExamThumbanilImage;
            }
            else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.SETBACK_ITEM_PROLOGUE.ToInt() || EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.SETBACK_MINI_GAME_PROLOGUE.ToInt())
            {
                thumbnailImage = CharacterThumbanilImage;
            }
            else if (EventManager.instance.EventTypeVal == EventManager.EventTypeEnum.FEVER.ToInt())
            {
                thumbnailImage = FeverThumbnailImage;
            }
            else
            {
                return;
            }
            // The image is enabled before the tween starts, so the fade from alpha 0 is visible.
            thumbnailImage.enabled = true;
            Hashtable table = new Hashtable();
            table.Add("from", 0.0f);
            table.Add("to", 1.0f);
            table.Add("time", 0.5f);
            table.Add("onupdate", "OnITweenImageColorUpdate");
            table.Add("onupdatetarget", this.gameObject);
            table.Add("easetype", iTween.EaseType.linear);
            iTween.ValueTo(thumbnailImage.gameObject, table);
        }


        /// <summary>
        /// Forces the color to white, so only the alpha changes as the tween goes from 0 to 1 over
        /// 0.5 s.
        /// </summary>
        void OnITweenImageColorUpdate(float newValue)
        {
            thumbnailImage.color = new Color(1, 1, 1, newValue);
        }


    }

}
