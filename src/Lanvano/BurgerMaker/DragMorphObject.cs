using UnityEngine;
using UnityEngine.EventSystems;

namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// An ingredient button: dragging it moves a 2D copy with the pointer, and dropping it puts a
    /// 3D copy on the burger plate.
    /// </summary>
    public class DragMorphObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public GameObject prefab3D;
        public RectTransform prefab2D;

        protected GameObject dragged3D;
        protected RectTransform dragged2D;

        /// <summary>
        /// The 3D copy stays hidden until the drop; the 2D copy goes under the canvas.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            dragged3D = Instantiate(prefab3D);
            dragged3D.SetActive(false);

            Canvas canvas = GetComponentInParent<Canvas>();
            dragged2D = Instantiate(prefab2D);
            dragged2D.SetParent(canvas != null ? canvas.transform : transform.parent, false);
            dragged2D.position = eventData.position;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (dragged2D != null) dragged2D.position = eventData.position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (dragged2D != null) Destroy(dragged2D.gameObject);
            dragged2D = null;

            if (dragged3D == null) return;

            BurgerGameController controller = BurgerGameController.Instance;
            if (controller != null && controller.burgerPlate != null)
            {
                dragged3D.transform.SetParent(controller.burgerPlate.transform, false);
                dragged3D.SetActive(true);
            }
            else
            {
                Destroy(dragged3D);
            }
            dragged3D = null;
        }
    }
}
