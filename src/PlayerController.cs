/*
 * Moves the player character and reacts to taps. Each frame after the splash, Update either
 * wanders the player in a random direction inside the viewport limits or, after an item is tapped,
 * walks it straight to the tap point. There the item is collected for a deviation gain or a
 * setback event. During LEVEL_UP events it scripts a walk off to the right and back to mid-screen,
 * and in the tutorial's item step only tap-driven movement runs. A coroutine rerolls the wander
 * direction every six seconds, and the static IsPlayerMoving flag switches between wandering and
 * walking to an item.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
  /// <summary>
  /// プレイヤーコントローラー
  /// </summary>
  public class PlayerController : MonoBehaviour
  {
    #region フィールド・プロパティー
    /// <summary>キャラクターのアニメーター</summary>
    public Animator CharacterAnimator = null;
    /// <summary>目のアニメーター</summary>
    public Animator FeverAnimator = null;
    /// <summary>星のアニメーター</summary>
    public Animator StarAnimator = null;
    /// <summary>目のSprite</summary>
    public SpriteRenderer FireSprite = null;
    /// <summary>目の親Transform</summary>
    public Transform EyeParentTransform = null;
    /// <summary>X軸の移動値</summary>
    private float MoveX = 0;
    /// <summary>Y軸の移動値</summary>
    private float MoveY = 0;
    /// <summary>
    /// Last tapped point in world space; Touch raycasts here and MovePlayerToItemPosition walks
    /// toward it.
    /// </summary>
    private Vector2 TouchWorldPoint = new Vector2(0, 0);
    /// <summary>
    /// World units per second when walking to a tapped item, fifty times the wander speed below.
    /// </summary>
    private float TouchMoveSpeed = 10f;
    private float MoveSpeed = 0.2f;

    /// <summary>動作中フラグ</summary>
    private static bool IsPlayerMoving = false;
    /// <summary>
    /// Name of the last trigger set on CharacterAnimator; StartCharacterAnimation treats BOUND as
    /// nothing to reset.
    /// </summary>
    private static String PlayerVectorType = EventTypeEnum.BOUND.DisplayName();
    #endregion

    private void Start()
    {
      // Starts the direction reroll loop. Until its first roll after the splash, MoveX and MoveY
      // stay 0, the normalized wander vector is zero, and the player stands still.
      StartCoroutine(WaitForWalkMoveVectorCoroutineIEnumerator());
    }

    // Update is called once per frame
    private void Update()
    {
      if (GameManager.instance.IsSplashEnded)
      {//スプラッシュが終了していたら
        if (EventManager.instance.IsEvent == false)
        { //イベントが始まっていない場合
          // While walking to an item the wander step is skipped, so the two movements never mix in
          // one frame.
          if (IsPlayerMoving == true)
          {
            MovePlayerToItemPosition();
          }
          else
          {
            WalkMovePlayer();
          }

          // Checked again after moving, so a tap can be taken on the same frame the player reaches
          // an item and IsPlayerMoving is cleared.
          if (IsPlayerMoving == false)
          {
            if (Input.touchCount > 0)
            {
              Touch touch = Input.GetTouch(0);
              if (touch.phase == TouchPhase.Began)
              {
                // ScreenToWorldPoint returns a Vector3; assigning it to the Vector2 drops z, so
                // the raycast and MoveTowards work in the 2D plane.
                TouchWorldPoint = Camera.main.ScreenToWorldPoint(touch.position);
                Touch();
              }
            }
          }
        }
        else
        {
          // LEVEL_UP and LEVEL_UP_FADE_IN drive the scripted walk off and back on screen; all other
          // events freeze normal movement.
          if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.LEVEL_UP || EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.LEVEL_UP_FADE_IN)
          {// レベルアップシーン用処理):
            WalkMoveFadePlayer();
          }
          else if (!TutorialManager.instance.IsTutorialEnded)
          {
            // During the ITEM_HOW_TO_GET step the player may tap an item but does not wander.
            if (TutorialManager.instance.EventTypeVal == (int)TutorialManager.EventTypeEnum.ITEM_HOW_TO_GET)// チュートリアルのタップシーン)
            {// チュートリアルのタップシーン):
              // In this tutorial step there is no wandering; the player only walks when a tapped
              // item has set IsPlayerMoving.
              if (IsPlayerMoving == true)
              {
                MovePlayerToItemPosition();
              }

              if (IsPlayerMoving == false)
              {
                if (Input.touchCount > 0)
                {
                  Touch touch = Input.GetTouch(0);
                  if (touch.phase == TouchPhase.Began)
                  {
                    TouchWorldPoint = Camera.main.ScreenToWorldPoint(touch.position);
                    Touch();
                  }
                }
              }
            }
          }
        }
      }
    }

    private void OnGUI()
    {
    }

    /// <summary>
    /// Resets the recorded trigger when the object is re-enabled, so StartCharacterAnimation does
    /// not try to reset a trigger from before.
    /// </summary>
    private void OnEnable()
    {
      PlayerVectorType = EventTypeEnum.BOUND.DisplayName();
    }

    /// <summary>
    /// タッチ処理
    /// </summary>
    public void Touch()
    {
      // A zero-direction ray tests only the touched point, giving the collider under the finger.
      RaycastHit2D hit2d = Physics2D.Raycast(TouchWorldPoint, Vector2.zero);
      if (hit2d)
      {
        if (hit2d.collider.bounds.Contains(TouchWorldPoint))
        { //ヒットオブジェクトとタッチした場所の距離
          // Random.Range with float bounds includes both ends. About INTERSTITIAL_EVENT_PERCENT
          // percent of hits on any collider show an ad, and that tap does nothing else.
          float value = UnityEngine.Random.Range(0f, 100f);
          if (value <= Config.INTERSTITIAL_EVENT_PERCENT)
          { //広告表示(Config.INTERSTITIAL_EVENT_PERCENTパーセントで)
            ThirdPartyManager.instance.ShowInterstitial(string.Empty);
          }
          else if (hit2d.collider.gameObject.name == transform.name)
          {//プレイヤーがタップされたら）:
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.CHARA_TAP);
            if (TutorialManager.instance.IsTutorialEnded)
            {
              PlayerManager.instance.PlayerTapCount++;
            }
            StartCharacterAnimation(EventTypeEnum.BOUND.DisplayName());

            float value2 = UnityEngine.Random.Range(0f, 100f);

            if (value2 <= Config.PLAYER_TAP_EVENT_ACTIONE_PERCENT)
            {
              // Looks up the item entry by the tapped object's name; a name missing from the
              // dictionary makes the indexer throw KeyNotFoundException.
              ItemClass itemClass = ItemManager.instance.ItemClassDictionary[hit2d.collider.gameObject.name];

              if (TutorialManager.instance.IsTutorialEnded && itemClass.IsSetbackExperienced == false)
              {
                ItemManager.instance.HitItemGameObject = hit2d.collider.gameObject;
                EventManager.instance.EventStart(EventManager.EventTypeEnum.SETBACK_ITEM_TALK);
              }
            }
          }
          else if (hit2d.collider.gameObject.name.Contains("item"))
          {// アイテムタッチされたら):
            if (IsPlayerMoving == false)
            {
              SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.ITEM);
              // Setting the flag hands movement to MovePlayerToItemPosition on the next Update;
              // the item reference is stored only when no event is running.
              IsPlayerMoving = true;
              if (EventManager.instance.IsEvent == false)
              {
                ItemManager.instance.HitItemGameObject = hit2d.collider.gameObject;
              }
            }
          }
          else if (hit2d.collider.gameObject.name == "MovieAdItem")
          { // マーケットオブジェクトが選ばれたら)
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.ITEM);
            ItemManager.instance.MovieAdItemGOIns = hit2d.collider.gameObject;
            EventManager.instance.EventStart(EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_TOP);
          }
        }
      }
    }

    /// <summary>
    /// キャラクターのアニメーション再生
    /// </summary>
    /// <param name="animation"></param>
    public void StartCharacterAnimation(string animation)
    {
      // Syncs the fever eyes before every body animation.
      StartEyeAnimation();
      // A previous BOUND trigger is never reset. Any other previous trigger is cleared, since a
      // Unity trigger stays set until consumed and a stale RIGHTWALK could otherwise fire after a
      // new LEFTWALK.
      if (EventTypeEnum.BOUND.DisplayName() != PlayerVectorType)
      {
        CharacterAnimator.ResetTrigger(PlayerVectorType);
      }
      CharacterAnimator.SetTrigger(animation);
      PlayerVectorType = animation;
    }

    public void StartStarAnimation()
    {
      StarAnimator.SetTrigger(EventTypeEnum.STAR.DisplayName());
    }

    /// <summary>
    /// 目のアニメーション再生
    /// </summary>
    public void StartEyeAnimation()
    {
      // FEVER_MODE shows the fire eyes; any other value hides them, so every animation call
      // keeps the eyes in sync with fever state.
      if (FeverManager.instance.EventTypeVal == (int)FeverManager.EventTypeEnum.FEVER_MODE)
      { // フィーバータイム中は目にアニメーション再生):
        // Toggles only on a change, so repeated calls during fever leave the running animator
        // alone.
        if (FireSprite.enabled == false)
        {
          FeverAnimator.enabled = true;
          FireSprite.enabled = true;
        }
      }
      else
      {
        EndEyeAnimation();
      }
    }

    /// <summary>
    /// 目のアニメーション停止
    /// </summary>
    public void EndEyeAnimation()
    {
      if (FireSprite.enabled == true)
      {
        FeverAnimator.enabled = false;
        FireSprite.enabled = false;
      }
    }

    /// <summary>
    /// 移動方向を変更
    /// </summary>
    public void ChangeWalkMoveVectorPosition()
    {
      // The viewport limits are converted to world space on each call, so they follow the camera.
      Vector2 LimitMin = Camera.main.ViewportToWorldPoint(new Vector2(Config.DISPLAY_LIMIT_MIN_X, Config.DISPLAY_LIMIT_MIN_Y));
      Vector2 LimitMax = Camera.main.ViewportToWorldPoint(new Vector2(Config.DISPLAY_LIMIT_MAX_X, Config.DISPLAY_LIMIT_MAX_Y));
      // Exact equality works because WalkMovePlayer clamps the position to exactly these limits.
      // At LimitMin.x the new x direction is drawn from 0..1, so the next step moves right, back
      // inward.
      if (transform.position.x == LimitMin.x)
      {
        MoveX = UnityEngine.Random.Range(0.0f, 1.0f);
      }
      else if (transform.position.x == LimitMax.x)
      {
        MoveX = UnityEngine.Random.Range(-1.0f, 0.0f);
      }
      else
      {
        MoveX = UnityEngine.Random.Range(-1.0f, 1.0f);
      }

      if (transform.position.y == LimitMin.y)
      {
        MoveY = UnityEngine.Random.Range(0.0f, 1.0f);
      }
      else if (transform.position.y == LimitMax.y)
      {
        MoveY = UnityEngine.Random.Range(-1.0f, 0.0f);
      }
      else
      {
        MoveY = UnityEngine.Random.Range(-1.0f, 1.0f);
      }
    }

    /// <summary>
    /// プレイヤーの動作
    /// </summary>
    private void WalkMovePlayer()
    {
      // The random components are normalized, so the wander speed is MoveSpeed (0.2 units per
      // second) whatever the roll, except when both are 0.
      Vector2 vector2 = new Vector2(MoveX, MoveY).normalized;
      Vector2 LimitMin = Camera.main.ViewportToWorldPoint(new Vector2(Config.DISPLAY_LIMIT_MIN_X, Config.DISPLAY_LIMIT_MIN_Y));
      Vector2 LimitMax = Camera.main.ViewportToWorldPoint(new Vector2(Config.DISPLAY_LIMIT_MAX_X, Config.DISPLAY_LIMIT_MAX_Y));
      Vector2 direction = transform.position;
      direction += vector2 * MoveSpeed * Time.deltaTime;
      // プレイヤー移動範囲の制御
      direction.x = Mathf.Clamp(direction.x, LimitMin.x, LimitMax.x);
      // Clamping pins the position exactly on a limit, which ChangeWalkMoveVectorPosition detects
      // to pick a direction back inward.
      direction.y = Mathf.Clamp(direction.y, LimitMin.y, LimitMax.y);
      //プレイヤー移動ベクトルに合わせたアニメーションの再生
      VectorMatchAnimetion(direction);
      transform.position = direction;
    }

    /// <summary>
    /// アイテムの場所へ移動
    /// </summary>
    private void MovePlayerToItemPosition()
    {
      // MoveTowards returns the target itself once it is within one frame's step, which is what
      // lets the exact zero test below succeed.
      transform.position = Vector2.MoveTowards(transform.position, TouchWorldPoint, TouchMoveSpeed * Time.deltaTime);

      float x = transform.position.x - TouchWorldPoint.x;
      float y = transform.position.y - TouchWorldPoint.y;

      //プレイヤー移動ベクトルに合わせたアニメーションの再生
      VectorMatchAnimetion(TouchWorldPoint);

      if (x == 0 && y == 0)
      {// プレイヤーがアイテム位置に移動したら):
        // HitItemGameObject is not stored when the item was tapped during an event; arrival then
        // only stops the movement.
        if (ItemManager.instance.HitItemGameObject != null)
        {
          StartCharacterAnimation(EventTypeEnum.BOUND.DisplayName());
          StartStarAnimation();
          ItemClass itemClass = ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemGameObject.name];

          // Integer Random.Range excludes the upper bound, giving 1..100, so value <=
          // ITEM_EVENT_ACTIONE_PERCENT succeeds that many percent of the time.
          int value = UnityEngine.Random.Range(1, 101);

          if (value <= Config.ITEM_EVENT_ACTIONE_PERCENT && itemClass.IsSetbackExperienced == false && TutorialManager.instance.IsTutorialEnded)
          {
            //xx％で)
            int value2 = UnityEngine.Random.Range(1, 101);
            // A second 1..100 roll against the item's Setback percentage picks the real setback
            // talk or the fake one.
            if (value2 <= itemClass.Setback)
            {
              EventManager.instance.EventStart(EventManager.EventTypeEnum.SETBACK_ITEM_TALK);
            }
            else
            {
              EventManager.instance.EventStart(EventManager.EventTypeEnum.FAKE_SETBACK_ITEM_TALK);
            }

          }
          else
          { //表示する偏差値
            // プラス表示
            double ratio = itemClass.Ratio + itemClass.Ratio * PlayerManager.instance.PlayerStatus.DeviationBonus / 100d;
            // The gain is Ratio raised by DeviationBonus percent. Ratio 2 with bonus 50 gives 2 +
            // 2 * 50 / 100 = 3, which shows as "3.000" in a balloon started on GameManager and is
            // added to CurrentDeviation.
            GameManager.instance.StartCoroutine(
            ItemManager.instance.InstantiateTargetBalloon(ratio.ToString("#0.000"), ItemManager.TargetTypeEnum.BALLOON));
            PlayerManager.instance.PlayerStatus.CurrentDeviation += ratio;
            FloorManager.instance.RefreshFloorHeaderPlayerStatus();
          }

          // The item is destroyed and the count lowered on either branch.
          UnityEngine.Object.Destroy(ItemManager.instance.HitItemGameObject);
          ItemManager.instance.CurrentItemCount -= 1;
        }

        IsPlayerMoving = false;   // プレイヤーの移動を停止):
        ChangeWalkMoveVectorPosition();   // プレイヤーのベクトルを再抽選

        if (!TutorialManager.instance.IsTutorialEnded)
        {// チュートリアル中の場合は):
          if (TutorialManager.instance.EventTypeVal == (int)TutorialManager.EventTypeEnum.ITEM_HOW_TO_GET)
          {
            // Reports the finished item tap to the tutorial.
            TutorialManager.instance.ClickEventTap(false);
          }
        }
      }
    }

    /// <summary>
    /// プレイヤー移動ベクトルに合わせたアニメーションの再生
    /// </summary>
    /// <param name="pos"></param>
    private void VectorMatchAnimetion(Vector2 pos)
    {
      // Equal x means no horizontal motion, so no walk animation is chosen and the direction is
      // rerolled instead.
      if (transform.position.x == pos.x)
      {// プレイヤーの動きがY軸）:
        ChangeWalkMoveVectorPosition();   // プレイヤーのベクトルを再抽選
      }
      else if (transform.position.x <= pos.x)
      { // プレイヤーの動きが右方向）:
        StartCharacterAnimation(EventTypeEnum.RIGHTWALK.DisplayName());
      }
      else if (transform.position.x >= pos.x)
      { // プレイヤーの動きが左方向）:
        StartCharacterAnimation(EventTypeEnum.LEFTWALK.DisplayName());
      }
    }

    /// <summary>
    /// パラメーター表示前のプレイヤーの右方向への動作処理＆
    /// </summary>
    private void WalkMoveFadePlayer()
    {

      // The scripted walk moves at 1 unit per second (x below), five times the wander speed.
      Vector2 vector2 = new Vector2(1, 0).normalized;
      Vector2 LimitMin = Camera.main.ViewportToWorldPoint(new Vector2(0, Config.DISPLAY_LIMIT_MIN_Y));
      // LEVEL_UP walks right from the current spot to PLAYER_FADE_OUT_X; LEVEL_UP_FADE_IN walks
      // left and stops at mid-screen.
      Vector2 LimitMax = Camera.main.ViewportToWorldPoint(new Vector2(Config.PLAYER_FADE_OUT_X, Config.DISPLAY_LIMIT_MAX_Y));
      if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.LEVEL_UP_FADE_IN)
      { // レベルアップシーンの動作):
        vector2 = new Vector2(-1, 0).normalized;
        // For fade-in the lower x limit becomes mid-screen, where the walk stops.
        LimitMin = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, Config.DISPLAY_LIMIT_MIN_Y));
      }

      Vector2 direction = transform.position;
      float x = 1f;
      direction += vector2 * x * Time.deltaTime;
      // プレイヤー移動範囲の制御
      direction.x = Mathf.Clamp(direction.x, LimitMin.x, LimitMax.x);
      direction.y = Mathf.Clamp(direction.y, LimitMin.y, LimitMax.y);
      //プレイヤー移動ベクトルに合わせたアニメーションの再生
      VectorMatchAnimetion(direction);
      transform.position = direction;

      if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.LEVEL_UP)
      { //プレイヤーが指定位置まで移動して消えたら）:
        // Clamping puts x exactly on LimitMax, so this fires on the frame the player reaches
        // PLAYER_FADE_OUT_X.
        if (direction.x == LimitMax.x)
        {
          EventManager.instance.EventStart(EventManager.EventTypeEnum.LEVEL_UP_TALK);
        }
      }
      else if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.LEVEL_UP_FADE_IN)
      { // プレイヤーが指定位置まで移動して表示されたら):
        if (direction.x == LimitMin.x)
        {
          // Takes one normal wander step before the dialog starts.
          WalkMovePlayer();
          EventManager.instance.EventStart(EventManager.EventTypeEnum.LEVEL_UP_DIALOG);
        }
      }
    }

    /// <summary>
    /// プレイヤー移動ベクトルを決めます
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitForWalkMoveVectorCoroutineIEnumerator()
    {
      // Loops for the object's lifetime and rerolls the wander direction every 6 seconds, but only
      // after the splash has ended.
      while (true)
      {
        if (GameManager.instance.IsSplashEnded)
        { //スプラッシュが終了していたら):
          ChangeWalkMoveVectorPosition();   // プレイヤーのベクトルを再抽選
        }
        yield return new WaitForSeconds(6f);
      }
    }
  }
}
