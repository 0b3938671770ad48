using System;
using UnityEngine;

namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// The price of each ingredient, set in the scene.
    /// </summary>
    public class IngredientDatabase : SingletonMonoBehaviour<IngredientDatabase>
    {
        [Serializable]
        public class IngredientPrice
        {
            public Ingredient ingredient;
            public int price;
        }

        public IngredientPrice[] prices;

        /// <summary>
        /// An ingredient with no price set costs 0.
        /// </summary>
        public int GetPriceForIngredient(Ingredient ingredient)
        {
            if (prices == null) return 0;

            for (int i = 0; i < prices.Length; i++)
            {
                if (prices[i] != null && prices[i].ingredient == ingredient) return prices[i].price;
            }
            return 0;
        }
    }
}
