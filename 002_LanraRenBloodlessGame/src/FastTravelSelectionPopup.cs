/*
 * Popup that lists every fast travel scene and mirrors the current target on the map panel. Awake
 * spawns one entry per scene info and tracks the target element through a TrackedVariable. That
 * variable's change callback deselects the old bell pin, selects the new one and selects the
 * matching map node. After an entry confirms, the popup stores ChosenScene, locks input, centers
 * the map on the active scene's pin, waits two seconds and closes.
 */
using System.Collections;
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using LanraRen.Basics.Utils;
using LanraRen.BloodlessGame.UI.Map;
using LanraRen.BloodlessGame.UI.Map.Nodes;
using LanraRen.BloodlessGame.UI.Map.PinBoard;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class FastTravelSelectionPopup : Popup
    {
        public Transform selectionElPanel;
        public FastTravelSelectionEl selectionElPrefab;
        
        
        private BloodlessMapProgress.FastTravel fastTravel;
        public MapPanel mapPanel;
        public MapPanelManualSelection mapPanelSelection;
        private TrackedVariable<FastTravelSelectionEl> targetVar;
        
        public FastTravelSelectionEl ActiveTarget => targetVar.Value;
        public FastTravelSceneInfo ChosenScene { get; private set; }

        private void Awake()
        {

            fastTravel = BloodlessGameStateManager.Instance.MapProgress.fastTravel;
            // Starts with no target; later changes to the value invoke OnSelectionChanged with the
            // previous and new elements.
            targetVar = new TrackedVariable<FastTravelSelectionEl>(null,OnSelectionChanged);
            foreach (var item in fastTravel.GetAllSceneInfos()) 
                SpawnSelectionEl(item);
        }
        

        private void SpawnSelectionEl(FastTravelSceneInfo item)
        {
            var el = Instantiate(selectionElPrefab, selectionElPanel);
            el.Init(this, item);
        }

        //called by the el when clicking it and confirming the popup
        public void OnSelectionConfirmed(FastTravelSceneInfo item)
        {
            // Stored on a public property so it can still be read after the popup closes.
            ChosenScene = item;
            StartCoroutine(SelectionChosenCoroutine());
        }

        private IEnumerator SelectionChosenCoroutine()
        {
            // Locks the popup for the rest of the two-second sequence, so no other entry can be
            // confirmed.
            GetComponent<CanvasGroup>().interactable = false;
            //center on the current location
            var bellPinSpot =
                (MapBellPinSpot) mapPanel.pinBoard[
                    MapBellPinSpot.IdForScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)];
            mapPanel.GetComponentInChildren<ScrollCenterer>()
                .CenterOnItem(bellPinSpot.Node.GetComponent<RectTransform>());
            bellPinSpot.DoSelectAnimation();

            yield return new WaitForSeconds(2);
            //close once transition is done
            Close();
        }

        public void SetTarget(FastTravelSelectionEl el)
        {
            targetVar.Value = el;
        }

        private void OnSelectionChanged(FastTravelSelectionEl previousvalue, FastTravelSelectionEl newvalue)
        {
            
            
            if (previousvalue != null) 
                ((MapBellPinSpot) mapPanel.pinBoard[MapBellPinSpot.IdForScene(previousvalue.Item.SceneId)]).OnDeselect();
            if (newvalue != null)
                ((MapBellPinSpot) mapPanel.pinBoard[MapBellPinSpot.IdForScene(newvalue.Item.SceneId)]).OnSelect();

            // The map node is looked up for the newly selected scene.
            var mapNode = mapPanel.GetNodeForScene(newvalue.Item.SceneId);
            mapPanelSelection.Select(mapNode);
        }
    }
}
