namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// The bun is one ingredient: its two halves come from one prefab.
    /// </summary>
    public enum Ingredient
    {
        Bun,
        Ketchup,
        Mayonnaise,
        Mustard,
    }

    public static class BurgerUtils
    {
        public static bool IsBun(Ingredient ingredient)
        {
            return ingredient == Ingredient.Bun;
        }
    }
}
