/*
 * Fades a full-screen color panel to black or white and back. DisplayDark raises the alpha to
 * maxAlpha over interval seconds, runs the callback, waits half a second, then starts
 * DisplayClear, which lowers the alpha to zero and destroys the panel's GameObject. The coroutines
 * only update the static fadeAlpha, and Update copies it into the panel color each frame while
 * IsDisplayLight is set. The alpha, flag and color type are static, so every instance shares them.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
  /// <summary>
  /// 画面切り替えのフェード処理コントローラ
  /// </summary>
  public class UtilityFadeSwitchScreenController : MonoBehaviour
  {
    #region
    /// <summary>
    /// 色タイプの列挙
    /// </summary>
    public enum ColorTypeEnum
    {
      /// <summary>
      /// BLACK is 0 and WHITE is 1; ColorType is used directly as each RGB component, so these give
      /// black and white.
      /// </summary>
      BLACK, WHITE
    }

    /// <summary>黒か白画面</summary>
    public Image ColorPanelImage;
    /// <summary>フェードのアルファ値</summary>
    static float fadeAlpha = 0;
    /// <summary>フェード中フラグ</summary>
    private static bool isDisplayLight = false;
    /// <summary>画面の色</summary>
    private static Int32 colorType = (Int32)ColorTypeEnum.BLACK;
    #endregion

    #region プロパティー
    /// <summary>
    /// フェード中かどうかを表すプロパティ
    /// </summary>
    public bool IsDisplayLight
    {
      get { return isDisplayLight; }
      set { isDisplayLight = value; }
    }

    /// <summary>
    /// 色タイプを表したプロパティ
    /// </summary>
    public Int32 ColorType
    {
      get { return colorType; }
      set { colorType = value; }
    }
    #endregion

    #region public mehtods

    /// <summary>
    /// 画面を暗くし、コールバック後に画面を明るく戻す
    /// </summary>
    /// <returns></returns>
    public IEnumerator DisplayDark(float interval, float maxAlpha, UtilityManager.OnCallback onCallback = null)
    {
      IsDisplayLight = true;
      float time = 0;

      while (time <= interval)
      {//スクリーン暗く表示するまでの時間を満たしてない場合、
        // For interval 0 the loop runs once at time 0 and the alpha stays 0 until the line after
        // the loop sets maxAlpha; for a negative interval the loop body never runs.
        if (interval > 0)
        {
          // Example: interval 1 and maxAlpha 0.8 give alpha 0.4 at 0.5 seconds.
          fadeAlpha = Mathf.Lerp(0, maxAlpha, time / interval);
        }
        else
        {
          fadeAlpha = Mathf.Lerp(0, maxAlpha, time * interval);
        }
        time += Time.deltaTime;
        yield return 0;
      }
      fadeAlpha = maxAlpha;
      IsDisplayLight = false;
      yield return new WaitForEndOfFrame();
      // Written directly because IsDisplayLight is now false and Update no longer copies the
      // alpha.
      ColorPanelImage.color = new Color(ColorType, ColorType, ColorType, fadeAlpha);

      if (onCallback != null)
      {
        onCallback();
      }

      yield return new WaitForSeconds(0.5f);//0.5秒処理を止める
      // Started on this object, which DisplayClear destroys when it finishes.
      StartCoroutine(DisplayClear(interval));
    }

    public IEnumerator DisplayClear(float interval)
    {
      IsDisplayLight = true;
      // Starts from the current alpha, so a clear after DisplayDark fades down from maxAlpha.
      float LfadeAlpha = fadeAlpha;
      float time = 0;

      while (time <= interval)
      {//スクリーン明るく表示するまでの時間を満たしてない場合、
        if (interval > 0)
        {
          fadeAlpha = Mathf.Lerp(LfadeAlpha, 0, time / interval);
        }
        else
        {
          fadeAlpha = Mathf.Lerp(LfadeAlpha, 0, time * interval);
        }
        time += Time.deltaTime;
        yield return 0;
      }
      fadeAlpha = 0;
      IsDisplayLight = false;
      // Removes the panel, ending this fade; a new fade needs a new panel instance.
      Destroy(this.gameObject);
    }
    #endregion

    #region private mehtods
    ///一度しか呼ばれない
    private void Awake()
    {
    }

    /// Use this for initialization
    private void Start()
    {
    }

    /// Update is called once per frame
    private void Update()
    {
      if (IsDisplayLight)
      {//フェード中の場合、
        ColorPanelImage.color = new Color(ColorType, ColorType, ColorType, fadeAlpha);
      }
    }
    #endregion
  }
}
