using UnityEngine;
using UnityEngine.EventSystems;

namespace Lanvano.BurgerMaker
{
    public class BurgerBunDragMorphObject : DragMorphObject
    {
        public GameObject prefabUpperHalf3D;
        public RectTransform prefabUpperHalf2D;
        private bool isReversed = false;

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // A burger already on the plate means the bun dropped now is the top half.
            bool isNewBurger = SingletonMonoBehaviour<BurgerGameController>.Instance.burgerPlate.IsNewBurger();
            
            if (!isNewBurger)
            {
                // Swapping before base.OnBeginDrag lets the base drag create the upper-half prefab
                // instance.
                SwapPrefabs();
            }
            base.OnBeginDrag(eventData);

            // Swaps back right after, so the next drag starts from the lower-half prefabs.
            if (isReversed)
            {
                SwapPrefabs();
            }
        }

        private void SwapPrefabs()
        {
            // Calling Initialize again wont help, since upper ingredient and lower ingredient instance initially
            // get created from single prefab.
            
            // Using a swap is much simpler and faster then creating prefabs everytime when drag-and-drop.
            GameObject prefab = prefab3D;
            prefab3D = prefabUpperHalf3D;
            prefabUpperHalf3D = prefab;

            RectTransform rectTransform = prefab2D;
            prefab2D = prefabUpperHalf2D;
            prefabUpperHalf2D = rectTransform;

            // Tracks whether the prefab fields currently hold the upper half.
            isReversed = !isReversed;
        }
    }
}
