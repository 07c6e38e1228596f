/*
 * Asset listing story picture prefabs and indexing them by id when the asset is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI
{
    [CreateAssetMenu(menuName = "Bloodless/Narrative/Story Pictures Library")]
    public class StoryPictureLibrary : ScriptableObject
    {
        [SerializeField]
        private List<StoryPicture> allPictures;

        private Dictionary<string, StoryPicture> _dictionary;

        private void OnEnable()
        {
            // ToDictionary throws if two pictures share an id.
            _dictionary = allPictures.ToDictionary(p => p.id);
        }

        public StoryPicture GetPicture(string id)
        {
            // An unknown id logs an error and returns null, which StoryPicturePopup.Show answers
            // by closing.
            if (!_dictionary.TryGetValue(id, out var picture))
            {
                Debug.LogError($"No Story picture registered with id {id}");
            }
            
            return picture;
        }
    }
}
