using UnityEngine;

namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// The plate the burger is built on; the ingredients on it are its children.
    /// </summary>
    public class BurgerPlate : MonoBehaviour
    {
        public bool IsNewBurger()
        {
            return transform.childCount == 0;
        }
    }
}
