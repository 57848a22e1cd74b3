using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    /// <summary>
    /// Receives animation events for mini-game transitions, screen shake, impact sound and object
    /// cleanup.
    /// </summary>
    public class AnimationController : MonoBehaviour
    {
        public MiniGameGameStartController MiniGameGameStartController;
        public Transform[] ShakeTargetTransfs;
        Transform targetTransf;
        Vector3 originPosition;
        Quaternion originRotation;
        float shake_intensity;

        [SerializeField]
        Image ToVisibleTargetImage;
        public GameObject DestroyObject;

        float shake_decay = 2f;
        float coef_shake_intensity = 18.0f;

        /// <summary>
        /// Intensity drops by 2 each frame, so a shake starting at 18 runs 9 frames, 18 down to 2.
        /// The target is moved back to originPosition afterwards.
        /// </summary>
        void Update()
        {
            if (shake_intensity > 0)
            {
                targetTransf.position = originPosition + Random.insideUnitSphere * shake_intensity;
                shake_intensity -= shake_decay;
                if (shake_intensity <= 0)
                {
                    targetTransf.position = originPosition;
                }
            } 
        }

        public void MiniGameEndMarkAnimation() {
            MiniGameGameStartController.QuestionText.text = string.Empty;
            MiniGameGameStartController.NextQuestion();
        }

        public void MiniGameNextButtonSlidInAnimation()
        {
            MiniGameGameStartController.SlideIn();
        }

        /// <summary>
        /// 指定した番号の対象を揺らす
        /// </summary>
        /// <param name="targetNumber">Target number.</param>
        public void Shake(int targetNumber){
            // targetNumber must be a valid index into ShakeTargetTransfs.
            targetTransf = ShakeTargetTransfs[targetNumber];
            originPosition = targetTransf.position;
            shake_intensity = coef_shake_intensity;
            SoundImpact();
        }

        public void SoundImpact()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.IMPACT);
        }

        /// <summary>
        /// When fever mode is on and no event is running, the icon and banner ads are
        /// brought back before the object is removed.
        /// </summary>
        public void DestroyGameObject(){
            if (FeverManager.instance.EventTypeVal == (int)FeverManager.EventTypeEnum.FEVER_MODE
                && !EventManager.instance.IsEvent)
            {
                ThirdPartyManager.instance.ShowIconAd();
                ThirdPartyManager.instance.SwitchBannerAd(-1);
            }

            GameObject.Destroy(DestroyObject);
        }

        /// <summary>
        /// アニメーションから発動する
        /// Spriteから400 / 300 に変更したイメージをActiveにしてアニメーションを合わせる
        /// </summary>
        public void OnActive()
        {
            // Turning the object and image off and back on in one call restarts the image, so its
            // animation begins again.
            ToVisibleTargetImage.gameObject.SetActive(false);
            ToVisibleTargetImage.enabled = false;
            ToVisibleTargetImage.gameObject.SetActive(true);
            ToVisibleTargetImage.enabled = true;
        }
    }
}
