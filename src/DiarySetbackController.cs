/*
 * Builds the diary's setback page. Items whose setback the player has experienced get their
 * dithered sprite and a clickable button. Clicking it writes the item's reason, sprite and message
 * into the panel's first child and sets DiaryManager's active item; items not experienced get a
 * disabled button. The first experienced item in dictionary order fills the panel at once. When no
 * item has been experienced, the panel hides that child and shows child 1 instead.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
  public class DiarySetbackController : MonoBehaviour
  {
    /// <summary> ボタン親Transform </summary>
    [SerializeField]
    Transform ButtonsParent = null;
    static Transform ThumbnailParent = null;

    /// <summary>
    /// Static, so shared by all instances; each Awake reloads it.
    /// </summary>
    static Sprite[] thumbnails = null;

    #region public mehtods
    /// <summary>
    /// thumbnailsを取得設定する
    /// </summary>
    private void Awake()
    {
      thumbnails = LoadData.LoadMultiple("items_Dither");
      ThumbnailParent = DiaryManager.instance.ActiveThumbnailTransform;
      Boolean isFirst = false;
      foreach (string name in ItemManager.instance.ItemClassDictionary.Keys)
      {
        ItemClass itemClass = ItemManager.instance.ItemClassDictionary[name];
        if (itemClass.IsSetbackExperienced)
        {
          // Number is the index of both the button child and the sprite, so both must follow item
          // numbering.
          ButtonsParent.GetChild(itemClass.Number).GetComponent<Image>().sprite = thumbnails[itemClass.Number];
          ButtonsParent.GetChild(itemClass.Number).GetComponent<Button>().interactable = true;
          ButtonsParent.GetChild(itemClass.Number).GetComponent<Button>().onClick.AddListener(
            () =>
            {
              SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
              ThumbnailParent.GetChild(0).GetChild(1).GetComponent<Text>().text = itemClass.Reason;// Reason
              ThumbnailParent.GetChild(0).GetChild(2).GetComponent<Image>().sprite = thumbnails[itemClass.Number];// sprite
              ThumbnailParent.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = itemClass.Message;// message
              DiaryManager.instance.ActiveItemClass = itemClass;// 現在選択中のクラス設定
            });
          if (isFirst == false)
          {
            isFirst = true;
            ThumbnailParent.GetChild(0).GetChild(1).GetComponent<Text>().text = itemClass.Reason;// Reason
            ThumbnailParent.GetChild(0).GetChild(2).GetComponent<Image>().sprite = thumbnails[itemClass.Number];// sprite
            ThumbnailParent.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = itemClass.Message;// message
            DiaryManager.instance.ActiveItemClass = itemClass;// 現在選択中のクラス設定
          }
        }
        else
        {
          ButtonsParent.GetChild(itemClass.Number).GetComponent<Button>().interactable = false;
        }
      }
      // Reached only when no item passed the IsSetbackExperienced check.
      if (isFirst == false)
      { // 経験した惨敗がなかったら):
        ThumbnailParent.GetChild(0).gameObject.SetActive(false);
        ThumbnailParent.GetChild(1).gameObject.SetActive(true);
      }
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
    #endregion
  }
}
