/*
 * Fills the diary's character grid from the player's character dictionary. Each owned character
 * gets its dithered thumbnail and an enabled button; clicking it plays a sound, writes the
 * character's name, sprite, description and message into the shared detail panel, and makes it
 * DiaryManager's active character. Characters not owned get a disabled button. The first owned
 * character in the dictionary's enumeration order fills the panel at once, so the panel is not
 * blank when at least one character is owned.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
  public class DiaryCharacterController : MonoBehaviour
  {
    /// <summary> ボタン親Transform </summary>
    [SerializeField]
    Transform ButtonsParent = null;
    /// <summary>
    /// Static, so every instance shares this detail panel and the sprite array below, and each
    /// Awake overwrites both.
    /// </summary>
    static Transform ThumbnailParent = null;

    static Sprite[] thumbnails = null;

    /// <summary>
    /// thumbnailsを取得設定する
    /// </summary>
    private void Awake()
    {
      thumbnails = LoadData.LoadMultiple("characters_Dither");
      ThumbnailParent = DiaryManager.instance.ActiveThumbnailTransform;
      Boolean isFirst = false;
      foreach (int levelNum in PlayerManager.instance.CharacterDictionary.Keys)
      {
        CharacterClass characterClass = PlayerManager.instance.CharacterDictionary[levelNum];
        if (characterClass.IsHaveNumber)
        {
          // The button child index and the sprite index both come from the character's Level, so
          // the buttons under ButtonsParent and the loaded sprites must both be ordered by level.
          ButtonsParent.GetChild(characterClass.Level).GetComponent<Image>().sprite =
            thumbnails[characterClass.Level];
          ButtonsParent.GetChild(characterClass.Level).GetComponent<Button>().interactable = true;
          ButtonsParent.GetChild(characterClass.Level).GetComponent<Button>().onClick.AddListener(
            () =>
            {
              SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
              ThumbnailParent.GetChild(0).GetComponent<Text>().text = characterClass.Name;// name
              ThumbnailParent.GetChild(1).GetComponent<Image>().sprite = thumbnails[characterClass.Level];// sprite
              ThumbnailParent.GetChild(2).GetChild(0).GetComponent<Text>().text = characterClass.Description;// discription
              ThumbnailParent.GetChild(3).GetChild(0).GetComponent<Text>().text = characterClass.Message;// message
              DiaryManager.instance.ActiveCharacterClass = characterClass;// 現在選択中のクラス設定
            });
          // Repeats the click handler's panel writes once, for the first owned character, so the
          // panel starts populated.
          if (isFirst == false)
          {
            isFirst = true;
            ThumbnailParent.GetChild(0).GetComponent<Text>().text = characterClass.Name;// name
            ThumbnailParent.GetChild(1).GetComponent<Image>().sprite = thumbnails[characterClass.Level];// sprite
            ThumbnailParent.GetChild(2).GetChild(0).GetComponent<Text>().text = characterClass.Description;// discription
            ThumbnailParent.GetChild(3).GetChild(0).GetComponent<Text>().text = characterClass.Message;// message
            DiaryManager.instance.ActiveCharacterClass = characterClass;// 現在選択中のクラス設定
          }
        }
        else
        {
          ButtonsParent.GetChild(characterClass.Level).GetComponent<Button>().interactable = false;
        }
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
  }
}
