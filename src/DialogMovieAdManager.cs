/*
 * Shows a rewarded-video prompt chosen by EventManager's current event type, and ends that event
 * when the player is done. InitStart hides every part, then builds either the choice dialog or the
 * reward confirmation. Each one pops in by scaling DialogParent from 0.01 to 1 with iTween. A
 * button click shrinks it back, and iTween then calls a handler on this object by method name, so
 * the "oncomplete" strings must match the private method names exactly. The choice handlers check
 * connectivity before showing the matching ad, while the cancel and confirm handlers call
 * EventManager.EventEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Solleren
{
	/// <summary>
	/// Rewarded-video prompt: the DIALOG_SELECT event types show a choice dialog, the
	/// DIALOG_CONFIRM types show a reward confirmation; other types leave everything hidden.
	/// </summary>
	public class DialogMovieAdManager : MonoBehaviour
	{
		/// <summary>
		/// Cached scene instance, filled on the first read of instance.
		/// </summary>
		private static DialogMovieAdManager _instance;

		public static DialogMovieAdManager instance
		{
			get
			{
				// On first access this finds the GameObject named "DialogMovieAdManager" and
				// caches its component; later reads return the cache without searching.
				_instance = _instance ?? (_instance = GameObject.Find("DialogMovieAdManager").GetComponent<DialogMovieAdManager>());
				return _instance;
			}
		}

		//-----------------------------------------------
		// 広告表示ダイアログ関連
		//-----------------------------------------------
		[SerializeField]
		private Transform DialogParent;

		[SerializeField]
		private Image ShadowImage;

		// 選択Dialog
		[Space]
		[SerializeField]
		private Transform DialogSelectTrans;

		[SerializeField]
		private Button OkButton;

		[SerializeField]
		private Button NoButton;

		// 報酬獲得時の確認ウインドウ
		[Space]
		[SerializeField]
		private Transform DialogConfirmTrans;

		[SerializeField]
		private Text MessageText;

		[SerializeField]
		private Button ConfirmButton;

		//=============================================================================================
		// 初期化
		//=============================================================================================

		public void InitStart()
		{
			// Everything starts hidden, so an event type outside both groups leaves nothing on
			// screen.
			ShadowImage.enabled = false;
			DialogParent.gameObject.SetActive(false);

			DialogSelectTrans.gameObject.SetActive(false);
			DialogConfirmTrans.gameObject.SetActive(false);

			if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_TOP || EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_FEVER || EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_EXAM)
			{
				InitStartSelectDilaog();
			}
			else if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_TOP || EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_FEVER || EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_EXAM)
			{
				InitStartConfirmDialog();
			}
		}

		private void InitStartSelectDilaog()
		{
			// Listeners from an earlier showing are cleared first, so a click does not also run an
			// old handler.
			OkButton.onClick.RemoveAllListeners();
			NoButton.onClick.RemoveAllListeners();

			// One table is shared by both buttons, and a click adds "oncomplete"; Hashtable.Add
			// throws on a duplicate key, so the first click of either button removes both listeners.
			Hashtable hash1 = new Hashtable();
			hash1.Add("scale", Vector3.one * 0.01f);
			hash1.Add("time", 0.5f);
			hash1.Add("easetype", iTween.EaseType.easeInBack);
			hash1.Add("oncompletetarget", gameObject);

			// Only the OK handler differs by type, and it differs only in the completion method it
			// names; the No handler is shared.
			if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_TOP)
			{
				OkButton.onClick.AddListener(() =>
				{
					hash1.Add("oncomplete", "OnITweenCompleteScaleToSmallTop");
					iTween.ScaleTo(DialogParent.gameObject, hash1);

					OkButton.onClick.RemoveAllListeners();
					NoButton.onClick.RemoveAllListeners();
				});
			}
			else if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_FEVER)
			{
				OkButton.onClick.AddListener(() =>
				{
					hash1.Add("oncomplete", "OnITweenCompleteScaleToSmallFever");
					iTween.ScaleTo(DialogParent.gameObject, hash1);

					OkButton.onClick.RemoveAllListeners();
					NoButton.onClick.RemoveAllListeners();
				});
			}
			else if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_EXAM)
			{

				OkButton.onClick.AddListener(() =>
				{
					hash1.Add("oncomplete", "OnITweenCompleteScaleToSmallExam");
					iTween.ScaleTo(DialogParent.gameObject, hash1);

					OkButton.onClick.RemoveAllListeners();
					NoButton.onClick.RemoveAllListeners();
				});
			}

			// Cancel also shrinks the dialog, but its completion handler ends the event without
			// showing an ad.
			NoButton.onClick.AddListener(() =>
			{
					hash1.Add("oncomplete", "OnITweenCompletelScaleToSamllCancel");
					iTween.ScaleTo(DialogParent.gameObject, hash1);

					OkButton.onClick.RemoveAllListeners();
					NoButton.onClick.RemoveAllListeners();
			});

			//-----------------------------------------------
			// DialogParentを初期サイズに
			//-----------------------------------------------
			DialogParent.localScale = Vector3.one * 0.01f;

			// The scale is set to 0.01 before the objects are activated, so the dialog appears
			// tiny and the tween below grows it to full size over 0.5 s.
			ShadowImage.enabled = true;
			DialogParent.gameObject.SetActive(true);
			DialogSelectTrans.gameObject.SetActive(true);

			// The opening tween has no completion callback; the dialog stays at scale 1 until a
			// button is clicked.
			Hashtable hash = new Hashtable();
			hash.Add("scale", Vector3.one);
			hash.Add("time", 0.5f);
			hash.Add("easetype", iTween.EaseType.easeOutBack);
			iTween.ScaleTo(DialogParent.gameObject, hash);
		}

		/// <summary>
		/// Called by iTween when the OK shrink for the top type finishes.
		/// </summary>
		private void OnITweenCompleteScaleToSmallTop()
		{
			ShadowImage.enabled = false;

			DialogSelectTrans.gameObject.SetActive(false);
			DialogParent.gameObject.SetActive(false);

			// ※アプリ通信待ち対応
			GameManager.instance.StartCoroutine(UtilityManager.instance.CheckInternetConnection(
				() => { AdstirController.Instance.Show(AdstirController.AdstirMovieType.COIN); }
				,() =>
				{
					// If the connectivity check fails, a notice is shown and the event ends once
					// it is dismissed; on success the coin ad is shown and this method does not
					// end the event itself.
					DialogManager.Instance.ShowSubmitDialog("通信に失敗しました。\n通信環境を確認して下さい。", (success) =>
					{
						EventManager.instance.EventEnd();
					});
				}
            ));
		}

		/// <summary>
		/// Same flow as the top handler, but it shows the fever ad.
		/// </summary>
		private void OnITweenCompleteScaleToSmallFever()
		{
			ShadowImage.enabled = false;

			DialogSelectTrans.gameObject.SetActive(false);
			DialogParent.gameObject.SetActive(false);

			// ※アプリ通信待ち対応
			GameManager.instance.StartCoroutine(UtilityManager.instance.CheckInternetConnection(
				() => { AdstirController.Instance.Show(AdstirController.AdstirMovieType.FEVER); }
				, () =>
				{
					DialogManager.Instance.ShowSubmitDialog("通信に失敗しました。\n通信環境を確認して下さい。", (success) =>
					{
						EventManager.instance.EventEnd();
					});
				}
			));
		}

		/// <summary>
		/// Same flow again, showing the exam ad.
		/// </summary>
		private void OnITweenCompleteScaleToSmallExam()
		{
			ShadowImage.enabled = false;

			DialogSelectTrans.gameObject.SetActive(false);
			DialogParent.gameObject.SetActive(false);

			// ※アプリ通信待ち対応
			GameManager.instance.StartCoroutine(UtilityManager.instance.CheckInternetConnection(
				() => { AdstirController.Instance.Show(AdstirController.AdstirMovieType.EXAM); }
				, () =>
				{
					DialogManager.Instance.ShowSubmitDialog("通信に失敗しました。\n通信環境を確認して下さい。", (success) =>
					{
						EventManager.instance.EventEnd();
					});
				}
			));
		}

		/// <summary>
		/// Completion handler of the No button: it hides the dialog and ends the event directly.
		/// </summary>
		private void OnITweenCompletelScaleToSamllCancel()
		{
			ShadowImage.enabled = false;

			DialogSelectTrans.gameObject.SetActive(false);
			DialogParent.gameObject.SetActive(false);

			EventManager.instance.EventEnd();
		}

		/// <summary>
		/// Builds the reward confirmation: a message chosen by type, the pop-in tween, and one
		/// confirm click that shrinks the dialog and ends the event.
		/// </summary>
		private void InitStartConfirmDialog()
		{
			ConfirmButton.onClick.RemoveAllListeners();

			//-----------------------------------------------
			// DialogMessageText
			//-----------------------------------------------
			if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_TOP)
			{
				// A confirm type outside these three keeps whatever text MessageText already had.
				MessageText.text = "100Ｇ\nGet!!";
			}
			else if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_FEVER)
			{
				MessageText.text = "Feverが回復\nしました!!";
			}
			else if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_EXAM)
			{
				MessageText.text = "試合ポイント\nが回復しまし\nた!!";
			}

			//-----------------------------------------------
			// DialogParentを初期サイズに
			//-----------------------------------------------
			DialogParent.localScale = Vector3.one * 0.01f;

			ShadowImage.enabled = true;
			DialogParent.gameObject.SetActive(true);
			DialogConfirmTrans.gameObject.SetActive(true);

			// This shrink table serves a single click, because the listener removes itself, so
			// "oncomplete" can be added here up front.
			Hashtable hash = new Hashtable();
			hash.Add("scale", Vector3.one * 0.01f);
			hash.Add("time", 0.5f);
			hash.Add("easetype", iTween.EaseType.easeInBack);
			hash.Add("oncomplete", "OnITweenCompleteSmallScallToConfirm");
			hash.Add("oncompletetarget", gameObject);

			ConfirmButton.onClick.AddListener(() =>
			{
				iTween.ScaleTo(DialogParent.gameObject, hash);
				ConfirmButton.onClick.RemoveAllListeners();

				// Only the top type refreshes the floor headers and plays the coin sound when
				// confirming.
				if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_TOP)
				{
					FloorManager.instance.RefreshFloorHeaderAll();
					SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.COIN);
				}
			});

			Hashtable hash1 = new Hashtable();
			hash1.Add("scale", Vector3.one);
			hash1.Add("time", 0.5f);
			hash1.Add("easetype", iTween.EaseType.easeOutBack);

			iTween.ScaleTo(DialogParent.gameObject, hash1);
		}

		/// <summary>
		/// Runs after the confirm shrink finishes: it hides the shadow and both dialog objects,
		/// then ends the event.
		/// </summary>
		private void OnITweenCompleteSmallScallToConfirm()
		{
			ShadowImage.enabled = false;
			DialogConfirmTrans.gameObject.SetActive(false);
			DialogParent.gameObject.SetActive(false);

			EventManager.instance.EventEnd();
		}
	}
}
