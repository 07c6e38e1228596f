/*
 * Scene shop stand that stays visible only once a shop instance has been given to it. Setup
 * assigns the instance to the inspectable and activates the object. Start hides the object if
 * Setup has not run by then.
 */
using LanraRen.BloodlessGame.Shops;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike
{
    public class RoguelikeShop : MonoBehaviour
    {
        public ShopByInstanceInspectable inspectable;
        private bool wasSetup;
        
        public void Setup(ShopInstance instance)
        {
            inspectable.Shop = instance;
            wasSetup = true;
            gameObject.SetActive(true);
        }

        private void Start()
        {
            if (!wasSetup)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
