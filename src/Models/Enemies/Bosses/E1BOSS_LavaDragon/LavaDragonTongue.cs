/*
 * Builds a chain of circular trigger segments at Start and, each frame, lays them out along a
 * travelling cosine wave whose length scale, x offset and wave height are interpolated from a
 * timer. The timer climbs to a target, drops back to zero and only then picks its next target from
 * IsAttackMode. An attack request set from outside therefore takes effect at the next zero.
 * Player-tagged colliders entering a trigger take Damage through PlayerModel.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E1BOSS_LavaDragon
{
    using System.Linq;
    using UnityEngine;

    public class LavaDragonTongue : MonoBehaviour
    {
        public float CurrentLengthScale;

        public float CurrentOffsetX;

        public float CurrentWaveCoefficient;

        public int Damage = 10;

        public bool IsAttackMode;

        public float LengthScaleMax = 1.5f;

        public float LengthScaleMin = 0.5f;

        public float OffsetXMax;

        public float OffsetXMin;

        public int SegmentsCount;

        public float SpeedWave;

        public float TimeAttackDuration;

        public float TimeIdleDuration;

        public TongueSegmentConfig[] TongueSegmentConfigs;

        public float WaveCoefficientMax;

        public float WaveCoefficientMin;

        private Transform cachedTransform;

        private float currentTime;

        private float currentTimeTarget;

        private float[] segmentSizes;

        private SpriteRenderer[] segmentsRenderers;

        private Transform[] segmentsTransforms;

        private void OnTriggerEnter2D(Collider2D collider2D)
        {
            if (collider2D.tag != "Player")
            {
                return;
            }

            // The PlayerModel is looked up on the collider's attached Rigidbody2D, not on the
            // collider's own object.
            var target = collider2D.attachedRigidbody.GetComponent<Models.Player.PlayerModel>();

            if (target)
            {
                target.TakeDamage(this.Damage, this.gameObject);
            }
        }

        private void Start()
        {
            this.currentTimeTarget = this.TimeIdleDuration;

            this.cachedTransform = this.transform;
            this.segmentsTransforms = new Transform[this.SegmentsCount];
            this.segmentsRenderers = new SpriteRenderer[this.SegmentsCount];
            this.segmentSizes = new float[this.SegmentsCount];

            var tongueSegmentConfigs = this.TongueSegmentConfigs.ToArray();

            var k = 0f;

            for (var i = 0; i < tongueSegmentConfigs.Length; i++)
            {
                var tongueSegmentConfig = tongueSegmentConfigs[i];
                // Turns per-config shares into running thresholds in the ToArray copy, e.g. shares
                // 0.3, 0.5, 0.2 become 0.3, 0.8, 1.0.
                tongueSegmentConfig.CountCoefficient += k;

                k = tongueSegmentConfig.CountCoefficient;
                tongueSegmentConfigs[i] = tongueSegmentConfig;
            }

            var configIndex = 0;
            var cfg = tongueSegmentConfigs[0];

            for (var i = 0; i < this.SegmentsCount; i++)
            {
                // Segment i takes the first config whose threshold is at least i / SegmentsCount;
                // with 10 segments and the thresholds above, segments 0–3 use config 0, 4–8 config
                // 1 and 9 config 2. The last threshold must reach (SegmentsCount - 1) /
                // SegmentsCount or the index runs past the array.
                var coefficient = i / (float)this.SegmentsCount;

                while (coefficient > cfg.CountCoefficient)
                {
                    cfg = tongueSegmentConfigs[++configIndex];
                }

                var sprite = cfg.Sprite;
                var radius = cfg.Radius;
                // The diameter is stored so Update can space segments edge to edge.
                this.segmentSizes[i] = radius * 2;

                var go = new GameObject("Segment");
                go.layer = this.gameObject.layer;
                var transform = go.transform;
                transform.SetParent(this.cachedTransform, false);
                transform.localScale = Vector3.one;
                var spriteRenderer = go.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = sprite;
                var collider = go.AddComponent<CircleCollider2D>();
                collider.radius = radius;
                collider.isTrigger = true;

                this.segmentsRenderers[i] = spriteRenderer;
                this.segmentsTransforms[i] = transform;
            }
        }

        private void Update()
        {
            var time = Time.time;
            this.UpdateLengthScale();

            var summarySize = 0f;

            for (var i = 0; i < this.segmentsTransforms.Length; i++)
            {
                var transform = this.segmentsTransforms[i];
                // Segment i sits at CurrentOffsetX minus the scaled diameters of segments 0 to i,
                // so the tongue extends toward negative local x.
                summarySize += this.segmentSizes[i] * this.CurrentLengthScale;

                var offsetX = this.CurrentOffsetX - summarySize;
                var offsetY = this.CurrentWaveCoefficient * Mathf.Cos(offsetX + (time * this.SpeedWave));

                transform.localPosition = new Vector3(offsetX, offsetY);

                // Segments at or right of local x = 0 are hidden, e.g. offset 2 with scaled
                // diameters of 1 hides segments 0 and 1 and shows segment 2 at x = -1; their
                // colliders stay enabled.
                this.segmentsRenderers[i].enabled = offsetX < 0;
            }
        }

        private void UpdateLengthScale()
        {
            // Counts up toward the target, then clamps and sets the target to 0 so the following
            // frames count down.
            if (this.currentTime < this.currentTimeTarget)
            {
                this.currentTime += Time.deltaTime;

                if (this.currentTime >= this.currentTimeTarget)
                {
                    this.currentTime = this.currentTimeTarget;
                    this.currentTimeTarget = 0;
                }
            }
            else
            {
                this.currentTime -= Time.deltaTime;

                if (this.currentTime <= this.currentTimeTarget)
                {
                    this.currentTime = this.currentTimeTarget;
                    this.currentTimeTarget = this.IsAttackMode ? this.TimeAttackDuration : this.TimeIdleDuration;
                }
            }

            // Progress is measured against TimeAttackDuration and Mathf.Lerp clamps it to 0–1, so
            // an idle climb peaks lower: with attack 2 s, idle 0.5 s and the default scales the
            // length scale tops out at 0.75 instead of 1.5.
            var value = this.currentTime / this.TimeAttackDuration;

            this.CurrentLengthScale = Mathf.Lerp(this.LengthScaleMin, this.LengthScaleMax, value);
            this.CurrentOffsetX = Mathf.Lerp(this.OffsetXMin, this.OffsetXMax, value);
            this.CurrentWaveCoefficient = Mathf.Lerp(this.WaveCoefficientMin, this.WaveCoefficientMax, value);
        }
    }
}
