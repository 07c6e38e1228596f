/*
 * Shows picked-up items one at a time. Each item is queued, then shown as a sprite that rises from
 * its start position and fades out. The end callback of each tween sequence starts the next queued
 * item.
 */
using System.Collections.Generic;

using DG.Tweening;

using LanraRen.Common.ItemSystem;

using LanraRen.Common.Utils;

using LanraRen.GameStructure;

using UnityEngine;



namespace LanraRen.BloodlessGame.PlayerItems

{

    [RequireComponent(typeof(SpriteRenderer))]

    public class ItemPickupDisplay : SceneComponent

    {

        public string[] trackedInventoryIds;



        public Ease moveEase = Ease.OutSine;

        public Vector3 move = Vector3.up;

        public float moveDuration = 0.4f;

        public float fadeDuration = 0.4f;

        public float fadeDelay = 0.2f;



        public UnityEngine.Events.UnityEvent onPickup;



        private Vector3 startPos;



        private Queue<INotifiableItem> itemQueue = new Queue<INotifiableItem>();

        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// True while a sequence plays; CheckForNext returns early until Finished clears it.
        /// </summary>
        private bool runningAnimation;



        protected override void OnAwake()

        {

        }



        private void Start()

        {

            this.spriteRenderer = GetComponent<SpriteRenderer>();

            this.spriteRenderer.enabled = false;

            // Saved so each animation restarts from the same spot, because the move is relative.
            this.startPos = this.transform.localPosition;

        }



        public void ShowItem(InventoryItemBase item)

        {

            // Invoked for every item, including ones that wait in the queue.
            this.onPickup.Invoke();

            itemQueue.Enqueue(item);

            CheckForNext();

        }



        private void CheckForNext()

        {

            if (this.itemQueue.Count == 0 || runningAnimation) return;

            var item = itemQueue.Dequeue();

            this.spriteRenderer.enabled = true;

            // Restores the full alpha that the previous fade left at zero.
            this.spriteRenderer.color = this.spriteRenderer.color.WithAlpha(1);

            this.spriteRenderer.sprite = item.icon;

            this.transform.localPosition = this.startPos;

            var sequence = DOTween.Sequence();

            sequence.Join(this.transform.DOLocalMove(this.move, this.moveDuration).SetRelative().SetEase(this.moveEase));

            // With the defaults, the move runs from 0 to 0.4 s and the fade from 0.2 to 0.6 s, so
            // the callback appended next fires at 0.6 s.
            sequence.Insert(this.fadeDelay, this.spriteRenderer.DOFade(0f, this.fadeDuration));

            runningAnimation = true;

            sequence.AppendCallback(Finished);

        }



        private void Finished()

        {

            this.spriteRenderer.enabled = false;

            this.runningAnimation = false;

            CheckForNext();

        }

    }

}
