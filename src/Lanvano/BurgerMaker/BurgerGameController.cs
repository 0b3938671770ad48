namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// The burger game of the scene and its plate.
    /// </summary>
    public class BurgerGameController : SingletonMonoBehaviour<BurgerGameController>
    {
        public BurgerPlate burgerPlate;
    }
}
