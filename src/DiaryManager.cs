/*
 * Runs the diary screen: one canvas with three tabs (exam, character, setback), each showing its
 * own thumbnail and footer content, plus sharing a screenshot to Twitter or Facebook. An EXAM
 * start instantiates the canvas if needed and caches its content parents and tab buttons. Every
 * start then disables the selected tab and shows, or creates, that tab's prefabs under those
 * parents. The tab state and the active university, character and item live in static fields, so
 * every DiaryManager instance shares them. Closing destroys the canvas and ends the current
 * EventManager event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Solleren
{
    public class DiaryManager : MonoBehaviour
    {
        /// <summary>
        /// Set to the first instance to wake; Awake destroys any later copies.
        /// </summary>
        public static DiaryManager instance = null;

        public Canvas DiaryCanvas;

        /// <summary>
        /// Indexed by the tab value (0 exam, 1 character, 2 setback); the footer array uses the
        /// same order.
        /// </summary>
        public GameObject[] ThumbnailGameObjects;
        public GameObject[] FooterGameObjects;

        //--------------------------------------------------
        // インスタンス
        //--------------------------------------------------

        private static int eventTypeVal = -1;
        /// <summary>
        /// Canvas clone made by CreateDiaryCanvasUI; it is null until the first EXAM start.
        /// </summary>
        private static Canvas DiaryCanvasInstance = null;
        private static Transform thumbnailTransform = null;
        private static Transform activeThumbnailTransform = null;
        private static Transform footerTransform = null;
        /// <summary>
        /// Tab buttons in tab order, filled when the canvas is created.
        /// </summary>
        private static Button[] TabButtons = new Button[3];

        /// <summary>
        /// Share reads these for the exam, setback and character tabs; this class only reads them,
        /// and their public setters are how they get values.
        /// </summary>
        private static UniversityClass activeUniversityClass = null;
        private static CharacterClass activeCharacterClass = null;
        private static ItemClass activeItemClass = null;

        //---------------------------------------------
        // Unity標準Function
        //---------------------------------------------

        private void Awake()
        {
            // A second instance destroys its own object and leaves the instance reference to the
            // first.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
        }

        //---------------------------------------------
        // プロパティ用Getter & Setter
        //---------------------------------------------

        public int EventTypeVal
        {
            // Backed by a static field, so every DiaryManager reads and writes the same selected
            // tab.
            get { return eventTypeVal; }
            set { eventTypeVal = value; }
        }

        public Transform ThumbnailTransform
        {
            get { return thumbnailTransform; }
            set { thumbnailTransform = value; }
        }

        public Transform ActiveThumbnailTransform
        {
            get { return activeThumbnailTransform; }
            set { activeThumbnailTransform = value; }
        }

        public Transform FooterTransform
        {
            get { return footerTransform; }
            set { footerTransform = value; }
        }

        public UniversityClass ActiveUniversityClass
        {
            get { return activeUniversityClass; }
            set { activeUniversityClass = value; }
        }

        public CharacterClass ActiveCharacterClass
        {
            get { return activeCharacterClass; }
            set { activeCharacterClass = value; }
        }

        public ItemClass ActiveItemClass
        {
            get { return activeItemClass; }
            set { activeItemClass = value; }
        }

        //MARK:- Click Event定義

        //-----------------------------------------------
        // ボタンクリックイベント
        //-----------------------------------------------

        public void ClickEventClose()
        {
            // Destroys the canvas first, then ends the current event.
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            RemoveDiaryCanvasUI();
            EventManager.instance.EventEnd();
        }

        /// <summary>
        /// Only the exam tab creates the canvas, so it is the entry point; the other tabs only swap
        /// content on a canvas that already exists.
        /// </summary>
        public void ClickEventExamTab()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            EventStart(DiaryManager.EventTypeEnum.EXAM);
        }

        public void ClickEventCharacter()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            EventStart(DiaryManager.EventTypeEnum.CHARACTER);
        }

        public void ClickEventSetback()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            EventStart(DiaryManager.EventTypeEnum.SETBACK);
        }

        #region tweet & share click events
        public void ClickTwitterShareTag()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            // The share coroutine runs on GameManager rather than on this object.
            GameManager.instance.StartCoroutine(Share(UtilityManager.ShareTypeEnum.TWITTER));
        }

        public void ClickFacebookShareTag()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            GameManager.instance.StartCoroutine(Share(UtilityManager.ShareTypeEnum.FACEBOOK));
        }
        #endregion

		public enum EventTypeEnum
		{
			EXAM = 0,
			CHARACTER = 1,
			SETBACK = 2
		}

		//-----------------------------------------------
		// イベント制御用Function
		//-----------------------------------------------
		public void EventStart(DiaryManager.EventTypeEnum type)
        {
            // Every defined value passes this check; an undefined value of 3 or more is still
            // stored but matches no case below.
            if ((int)type > -1)
            {
                EventTypeVal = (int)type;
                switch (type)
                {
                    case DiaryManager.EventTypeEnum.EXAM:
                        {
                            // Canvas creation must come first, because CreateContentUI uses the
                            // parents and tab buttons it caches.
                            CreateDiaryCanvasUI();
                            CreateContentUI();
                            break;
                        }
                    case DiaryManager.EventTypeEnum.CHARACTER:
                        {
                            CreateContentUI();
                            break;
                        }
                    case DiaryManager.EventTypeEnum.SETBACK:
                        {
                            CreateContentUI();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The static reference is not cleared here; once Unity has destroyed the object, Unity's
        /// overloaded null check treats it as null, so a later EXAM start builds a new canvas.
        /// </summary>
        private void RemoveDiaryCanvasUI()
        {
            //--------------------------------------------------
            // 既にいたら削除
            //--------------------------------------------------

            if (DiaryCanvasInstance != null)
            {
                Destroy(DiaryCanvasInstance.gameObject);
            }
        }

        private void CreateDiaryCanvasUI()
        {
            //--------------------------------------------------
            // Canvasインスンタンス化
            //--------------------------------------------------

            if (DiaryCanvasInstance == null)
            {
                // Instantiated at the origin, and only when no live clone exists.
                DiaryCanvasInstance = Instantiate(DiaryCanvas, new Vector3(0, 0, 0), Quaternion.identity) as Canvas;

                //--------------------------------------------------
                // 中身設定
                //--------------------------------------------------

                ThumbnailTransform = DiaryCanvasInstance.transform.GetChild(1).GetChild(1).GetChild(0);
                // These child indices fix the prefab layout. Child 1 holds the tab row (index 0)
                // and the content area (index 1, whose first child is the thumbnail parent), and
                // child 2 is the footer.
                FooterTransform = DiaryCanvasInstance.transform.GetChild(2);

                //--------------------------------------------------
                // タブボタン取得
                //--------------------------------------------------

                TabButtons[0] = DiaryCanvasInstance.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Button>();
                TabButtons[1] = DiaryCanvasInstance.transform.GetChild(1).GetChild(0).GetChild(1).GetComponent<Button>();
                TabButtons[2] = DiaryCanvasInstance.transform.GetChild(1).GetChild(0).GetChild(2).GetComponent<Button>();
            }
        }

        /// <summary>
        /// Thumbnail first, then footer; both calls set ActiveThumbnailTransform, so afterwards it
        /// holds the footer child.
        /// </summary>
        private void CreateContentUI()
        {
            //--------------------------------------------------
            // Tab
            //--------------------------------------------------

            ChangeTabUI();

            //--------------------------------------------------
            // Thumbnail
            //--------------------------------------------------

            ChangeContentUI(ThumbnailTransform, ThumbnailGameObjects[EventTypeVal]);

            //--------------------------------------------------
            // Footer
            //--------------------------------------------------

            ChangeContentUI(FooterTransform, FooterGameObjects[EventTypeVal]);
        }

        /// <summary>
        /// タブ更新処理
        /// </summary>
        private void ChangeTabUI()
        {
            // The selected tab becomes non-interactable and the others interactable; for CHARACTER
            // (1), TabButtons[1] is disabled while 0 and 2 are enabled.
            for (int i = 0; i < TabButtons.Length; i++)
            {
                if (i == EventTypeVal)
                {
                    TabButtons[i].interactable = false;
                }
                else
                {
                    TabButtons[i].interactable = true;
                }
            }
        }

        /// <summary>
        /// Matches existing children to the prefab by name, so a prefab already created under this
        /// parent is reactivated on a later tab switch instead of being copied again.
        /// </summary>
        private void ChangeContentUI(Transform parentTransform, GameObject childGameObject)
        {
            bool isCreate = false;

            //-----------------------------------------------
            // インスタン化したものをfor文回して対象以外を
            // Active;false。対象ならtrueにして処理終了。
            //-----------------------------------------------
            foreach (Transform children in parentTransform)
            {
                // Every non-matching child is hidden; if several children had the prefab's name,
                // each would be shown and the last one would become active.
                if (childGameObject.name != children.gameObject.name)
                {
                    children.gameObject.SetActive(false);
                }
                else
                {
                    children.gameObject.SetActive(true);
                    ActiveThumbnailTransform = children;
                    isCreate = true;
                }
            }

            //-----------------------------------------------
            // for文回したが該当がなかったので新規でインスタンス化。
            // Nodeの名前は、PrefabがインスタンスされるとPrefab名 + (clone)となるので、
            // +(Clone)と接尾辞が付かないようにした。
            //-----------------------------------------------
            if (isCreate == false)
            {
                GameObject gm = Instantiate(childGameObject, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                gm.name = childGameObject.name;

                // Passing false keeps the prefab's local layout under the new parent instead of
                // preserving its world position.
                gm.transform.SetParent(parentTransform, false);
                ActiveThumbnailTransform = gm.transform;
            }
        }

        #region Logic
        //-----------------------------------------------
        // 共有処理
        //-----------------------------------------------
        public IEnumerator Share(UtilityManager.ShareTypeEnum type)
        {
            // SharePopup表示前にScreenshot取る。
            yield return GameManager.instance.StartCoroutine(UtilityManager.instance.TakeScreenShot(null));

            // byte化
            byte[] imageByte = UtilityManager.instance.ScreenShotSprite.texture.EncodeToPNG();

            yield return new WaitForEndOfFrame();

            // Starts empty, so a tab value other than the three known ones also leads to the
            // notice below.
            string shareMessage = string.Empty;

            //-----------------------------------------------
            // Message取得処理
            //-----------------------------------------------
            if (EventTypeVal == (int)EventTypeEnum.EXAM)
            {
                // Tabs map to the active class: exam university, character, setback item; if that
                // class is null or yields no message, nothing is shared and a notice is shown.
                shareMessage = UtilityManager.instance.GetShareMessage(ActiveUniversityClass, true);
            }
            else if (EventTypeVal == (int)EventTypeEnum.SETBACK)
            {
                shareMessage = UtilityManager.instance.GetShareMessage(ActiveItemClass, true);
            }
            else if (EventTypeVal == (int)EventTypeEnum.CHARACTER)
            {
                shareMessage = UtilityManager.instance.GetShareMessage(ActiveCharacterClass, true);
            }

            //-----------------------------------------------
            // Messageが空かどうか
            //-----------------------------------------------
            if (!string.IsNullOrEmpty(shareMessage))
            {
                // The screenshot has already been captured by this point, even when nothing ends
                // up being shared.
                if (type == UtilityManager.ShareTypeEnum.TWITTER)
                {
                    SocialPost.twitter(shareMessage, imageByte, null);
                }
                else if (type == UtilityManager.ShareTypeEnum.FACEBOOK)
                {
                    // Facebook receives only the image; the message is used for Twitter alone.
                    SocialPost.facebook(imageByte, null);
                }
            }
            else
            {
                // Sets the dialog labels before showing the notice; the callback only plays the
                // button sound.
                DialogManager.Instance.SetLabel("Lavel", "Cancel", "OK");
                DialogManager.Instance.ShowSubmitDialog("ダイアリー", "シェア可能な画像がありません", (result) =>
               {
                   SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
               });
            }
        }
        #endregion
    }
}
