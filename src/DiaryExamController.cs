/*
 * Builds the diary's university page. Universities the player has passed (IsSuccessExperienced)
 * get a thumbnail and a clickable button that shows their name and sprite in the shared panel and
 * becomes DiaryManager's active university. Universities not passed get a disabled button. The
 * first passed university in dictionary order fills the panel, shows the image child and hides
 * child 2. If no university was passed, the panel instead hides the image and shows child 2.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
  public class DiaryExamController : MonoBehaviour
  {
    /// <summary> ボタン親Transform </summary>
    [SerializeField]
    Transform ButtonsParent = null;

    static Transform ThumbnailParent = null;

    static Sprite[] thumbnails = null;

    /// <summary>
    /// Loads the sprite sheet on first read and reuses it afterwards; because the backing field is
    /// static, the load happens once for all instances unless the setter replaces it.
    /// </summary>
    public Sprite[] Thumbnails
    {
      get
      {
        if (thumbnails == null)
        {
          thumbnails = LoadData.LoadMultiple("universities_Dither");
        }
        return thumbnails;
      }

      set { thumbnails = value; }
    }

    #region public mehtods
    /// <summary>
    /// thumbnailsを取得設定する
    /// </summary>
    private void Awake()
    {
      ThumbnailParent = DiaryManager.instance.ActiveThumbnailTransform;
      Boolean isFirst = false;
      foreach (string name in StoreManager.instance.UniversityDictionary.Keys)
      {
        UniversityClass universityClass = StoreManager.instance.UniversityDictionary[name];
        if (universityClass.IsSuccessExperienced)
        {
          // Number indexes both the button child and the sprite, so the buttons and the sprite
          // sheet must follow the same ordering.
          Transform buttonTransform = ButtonsParent.GetChild(universityClass.Number);
          buttonTransform.GetComponent<Image>().sprite = Thumbnails[universityClass.Number];
          buttonTransform.GetComponent<Button>().interactable = true;
          buttonTransform.GetComponent<Button>().onClick.AddListener(
            () =>
            {
              SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
              ThumbnailParent.GetChild(1).GetComponent<Image>().sprite = Thumbnails[universityClass.Number]; // sprite
              ThumbnailParent.GetChild(0).GetComponent<Text>().text = universityClass.Name;// name
              DiaryManager.instance.ActiveUniversityClass = universityClass;// 現在選択中のクラス設定
            });
          if (isFirst == false)
          {
            isFirst = true;
            ThumbnailParent.GetChild(1).gameObject.SetActive(true);
            ThumbnailParent.GetChild(2).gameObject.SetActive(false);
            ThumbnailParent.GetChild(1).GetComponent<Image>().sprite = Thumbnails[universityClass.Number]; // sprite
            ThumbnailParent.GetChild(0).GetComponent<Text>().text = universityClass.Name;// name
            // Only the initial fill recolors and resizes the name text; clicks change just the
            // text, so this styling stays for later selections.
            ThumbnailParent.GetChild(0).GetComponent<Text>().color = new Color32(253, 254, 2, 255);
            ThumbnailParent.GetChild(0).GetComponent<Text>().fontSize = 22;
            DiaryManager.instance.ActiveUniversityClass = universityClass;// 現在選択中のクラス設定
          }
        }
        else
        {
          ButtonsParent.GetChild(universityClass.Number).GetComponent<Button>().interactable = false;
        }
      }
      // isFirst is still false only when no university passed the IsSuccessExperienced check.
      if (isFirst == false)
      { // 合格した大学がなかったら):
        ThumbnailParent.GetChild(1).gameObject.SetActive(false);
        ThumbnailParent.GetChild(2).gameObject.SetActive(true);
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
