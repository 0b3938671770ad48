/*
 * Checks whether a value lies between two whole-number bounds, and prints the bounds as "min-max"
 * joined by a dash.
 */
namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// Whole numbers from min to max, both included.
    /// </summary>
    [System.Serializable]
    public class Range
    {
        public int min;
        public int max;

        public Range(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public bool FallsWithin(int value)
        {
            // When min is above max, no value matches; Range(2, 5) accepts both 2 and 5.
            return value >= min && value <= max;
        }

        public override string ToString()
        {
            return min + "-" + max;
        }
    }
}
