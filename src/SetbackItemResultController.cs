/*
 * Shows the result screen for an item setback. Awake fills the reason and message from the item
 * keyed by ItemManager.HitItemTag and hides extra content. Start plays the shake animation after a
 * frame, and buttons reveal the hidden content, share, or close. Sharing hides the footer,
 * captures a screenshot as PNG bytes, builds a share message for the same item, posts to Twitter
 * or Facebook, and then shows the footer again. Closing moves the event flow on to
 * SETBACK_ITEM_STATUS.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
  /// <summary>
  ///  惨敗した場合表示の処理を行うコントローラー
  /// </summary>
  public class SetbackItemResultController : MonoBehaviour
  {
    #region フィールド・プロパティー
    /// <summary>非表示のコンテンツ</summary>
    [SerializeField]
    GameObject HideContent = null;
    /// <summary>　非表示のフッター </summary>
    [SerializeField]
    GameObject HideFooterContent = null;
    /// <summary>理由表示テキスト</summary>
    public Text ReasonTitleText;
    /// <summary>メッセージ表示テキスト</summary>
    public Text MessageTitleText;
    /// <summary>アニメション</summary>
    public Animation FailureZasetsuAnimation = null;
    #endregion

    #region public methods
    /// <summary>
    ///  呼び出されるのは1回だけ最初に呼び出されます
    /// </summary>
    private void Awake()
    {
      // Stays hidden until ClickEventShowHideContent.
      HideContent.SetActive(false);
      // HitItemTag must already be a key of ItemClassDictionary when this object wakes; otherwise
      // the indexer throws.
      ReasonTitleText.text =
        ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Reason;
      MessageTitleText.text =
        ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Message;
    }

    /// <summary>
    ///  最初のフレームの更新が呼び出される前のスクリプトの開始
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
      // Waits to the end of the first frame before the shake starts.
      yield return new WaitForEndOfFrame();
      FailureZasetsuAnimation.Play("FailureZasetsuShake"); // アニメーション再生
    }

    // Update is called once per frame
    private void Update()
    { // 毎フレーム呼ばれる
    }

    /// <summary>
    ///  Facebookでシェア
    /// </summary>
    public void ClickEventFaceBookShare()
    {
      SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
      // Started on GameManager, so the share coroutine depends on GameManager's lifetime rather
      // than this screen's.
      GameManager.instance.StartCoroutine(Share(UtilityManager.ShareTypeEnum.FACEBOOK));
    }

    /// <summary>
    ///  Twitterでシェア
    /// </summary>
    public void ClickEventTwitterShare()
    {
      SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
      GameManager.instance.StartCoroutine(Share(UtilityManager.ShareTypeEnum.TWITTER));
    }

    /// <summary>
    ///  非表示のコンテンツとフッターを表示
    /// </summary>
    public void ClickEventShowHideContent()
    {
      SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.LAUGH);
      HideContent.SetActive(true);
      HideFooterContent.SetActive(true);
    }

    /// <summary>
    ///  閉じる
    /// </summary>
    public void ClickEventClose()
    {
      SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
      EventManager.instance.EventStart(EventManager.EventTypeEnum.SETBACK_ITEM_STATUS);
    }

    /// <summary>
    ///  シェアする
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public IEnumerator Share(UtilityManager.ShareTypeEnum type)
    {
      // The footer is hidden so the share buttons do not appear in the screenshot.
      HideFooterContent.SetActive(false);
      yield return GameManager.instance.StartCoroutine(
        UtilityManager.instance.TakeScreenShot(null));
      // Encodes the screenshot sprite's texture, so that texture must be readable.
      byte[] imageByte = UtilityManager.instance.ScreenShotSprite.texture.EncodeToPNG();

      // 少し待たないとエラーになる
      yield return new WaitForEndOfFrame();

      string shareMessage =
        UtilityManager.instance.GetShareMessage(ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag], false);

      // With an empty message nothing is posted, but the footer is still shown again.
      if (string.IsNullOrEmpty(shareMessage) == false)
      {
        if (type == UtilityManager.ShareTypeEnum.TWITTER)
        {
          SocialPost.twitter(shareMessage, imageByte, null);
        }
        else if (type == UtilityManager.ShareTypeEnum.FACEBOOK)
        {
          // The Facebook post sends only the image; the message serves just as the go-ahead check
          // above.
          SocialPost.facebook(imageByte, null);
        }
      }

      HideFooterContent.SetActive(true);
    }
    #endregion
  }
}
