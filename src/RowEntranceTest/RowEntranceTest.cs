/*
 * Plays an entrance animation for a pulse wave line and a heart transform as one DOTween sequence.
 * The line grows in width and slides right while the heart slides in from the left and scales up.
 * Meanwhile, shader parameters on the line's material tween between per-field start and end
 * values. Start and OnValidate both rebuild the sequence, so edits in the inspector replay it at
 * once.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace RowEntranceTest
{
    public class RowEntranceTest : MonoBehaviour
    {
        public RDWaveRenderer_Pulse lineEntrance;

        public Transform heart;

        private Sequence sequence;
        /// <summary>
        /// Base length in seconds for the width tweens; every other tween's length is scaled from
        /// it.
        /// </summary>
        public float duration;

        [System.Serializable]
        public struct TweenInfo
        {
            public float from;
            public float to;
            public float extraDuration;
            public Ease ease;
            public float random;
        }

        public TweenInfo heartScale;
        public TweenInfo length;
        public TweenInfo width;
        public TweenInfo height;
        public TweenInfo frequency;
        public TweenInfo offset;
        public TweenInfo triangleLock;

        /// <summary>
        /// When set, the sequence repeats forever through SetLoops(-1); otherwise it plays once.
        /// </summary>
        public bool loop;
        public bool doRandomOffset;

        void Awake()
        {
        }

        void Start()
        {
            Play();
        }

        void OnValidate()
        {
            Play();
        }

        public void Play()
        {
            // Shader vector properties are tweened as a Vector4, so a scalar rides in x with the
            // other components zero.
            Vector4 Vector4X(float x) => new(x, 0, 0, 0);

            // Kills any running sequence without completing it, so a replay from OnValidate does
            // not stack tweens on the same targets.
            sequence?.Kill(false);

            float d = duration;

            RDWaveRenderer.GetShaderPropertyIDs();
            // The width tweens share d and width.ease, while the others run d * (1 +
            // extraDuration): with d = 0.5 and extraDuration = 0.2, a tween lasts 0.6. Randomized
            // starts are multiplied by 1 + Range(-random, random), so from = 2 with random = 0.1
            // starts between 1.8 and 2.2, freshly drawn on each Play.
            sequence = DOTween.Sequence()
                .AppendCallback(() =>
                {
                    // Activates the line and marks it visible at the very start of the sequence,
                    // before the tweens below begin.
                    lineEntrance.gameObject.SetActive(true);
                    lineEntrance.visible = true;
                })
                .Append(lineEntrance.transform.DOScaleX(282, d).From(0, true).SetEase(width.ease))
                .Join(lineEntrance.transform.DOLocalMoveX(141, d).From(0, true).SetEase(width.ease))
                .Join(lineEntrance.material.DOFloat(282, RDWaveRenderer.canvasWidthID, d).From(0, true).SetEase(width.ease))
                .Join(heart.DOLocalMoveX(0, d).From(-282).SetEase(width.ease))
                .Join(heart.DOScale(1, d * (1 + heartScale.extraDuration)).From(heartScale.from).SetEase(heartScale.ease))
                .Join(lineEntrance.material
                    .DOVector(Vector4X(282 * length.to), RDWaveRenderer.sineWidthID, d * (1 + length.extraDuration))
                    .From(Vector4X(length.from)).SetEase(length.ease))
                .Join(lineEntrance.material
                    .DOVector(Vector4X(frequency.to), RDWaveRenderer.triangleFrequencyID, d * (1 + frequency.extraDuration))
                    .From(Vector4X(frequency.from * (1 + Random.Range(-frequency.random, frequency.random)))))
                .Join(lineEntrance.material
                    .DOVector(Vector4X(height.to), RDWaveRenderer.sineHeightID, d * (1 + height.extraDuration))
                    .From(Vector4X(height.from)).SetEase(height.ease))
                .Join(lineEntrance.material
                    .DOVector(Vector4X(offset.to), RDWaveRenderer.triangleOffsetID, d * (1 + offset.extraDuration))
                    .From(Vector4X(offset.from * (1 + Random.Range(-offset.random, offset.random)))))
                .Join(lineEntrance.material
                    .DOVector(Vector4X(triangleLock.to), RDWaveRenderer.triangleOffsetLockID, d * (1 + triangleLock.extraDuration))
                    .From(Vector4X(triangleLock.from * (1 + Random.Range(-triangleLock.random, triangleLock.random)))))
                .Done()
                .SetLoops(loop ? -1 : 0);
        }
    }
}
