/*
 * Root of a story picture. It caches its active child elements on Awake, and holds the lookup id
 * and the depthScale multiplier for element offsets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI
{
    public class StoryPicture : MonoBehaviour
    {
        public float depthScale = 50f;
        public string id;

        public IReadOnlyList<StoryPictureObjectElement> Elements { get; private set; }

        private void Awake()
        {
            Elements = GetComponentsInChildren<StoryPictureObjectElement>().ToList();
        }
    }
}
