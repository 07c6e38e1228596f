/*
 * Plays an item drop as a dialogue step. The item's sprite appears, optionally at a named dialogue
 * object's position, then flies in an arc to dropPositionRef while growing from nothing. The
 * dialogue continues either at once or, with waitTillDropped, once the animation ends.
 */
using System;
using DG.Tweening;
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class FakeItemDropTrigger : DialogueObject
    {
        public bool waitTillDropped;
        public bool deactivateSprite = true;


        public InventoryItemBase item;
        public SpriteRenderer sprite;
        public float dropArcHeight = 1;
        public string dropper;
        public Transform dropPositionRef;

        protected override void OnAwake()
        {
            if (deactivateSprite)
            {
                sprite.gameObject.SetActive(false);
            }
        }

        protected override void RunWithCallback(Action callback)
        {
            sprite.gameObject.SetActive(true);
            sprite.sprite = item.sprite;
            // dropper defaults to an empty string in the inspector rather than null, so both
            // count as none set.
            if (!string.IsNullOrEmpty(dropper))
            {
                sprite.transform.position = DialogueManager.Instance.GetDialogueObject(dropper).transform.position;
            }

            // Measured after the optional repositioning, so the flight starts from the dropper.
            Vector2 offset = dropPositionRef.transform.position - sprite.transform.position;

            var sequence = DOTween.Sequence();
            sequence.Join(sprite.transform.DOBlendableLocalMoveBy(offset, .5f));
            // Two 0.25 s yoyo loops rise by dropArcHeight and fall back over the same 0.5 s as the
            // horizontal move. Blendable moves add together on one transform, which produces the
            // arc.
            sequence.Join(sprite.transform.DOBlendableLocalMoveBy(Vector2.up * dropArcHeight, .25f).SetLoops(2, LoopType.Yoyo));
            sequence.Join( sprite.transform.DOScale(Vector3.zero, .25f).From());
            if (waitTillDropped)
            {
                sequence.AppendCallback(callback.Invoke);
            }
            else
            {
                callback();
            }
        }
    }
}
