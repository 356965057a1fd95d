using System.Collections.Generic;
using System.Linq;

public class ProportionValue<T>
{
    public double Proportion;
    public T Value;
}

public static class ProportionHelper
{
    /// <summary>
    /// Draws one value with a chance proportional to its Proportion; the proportions need not
    /// sum to 1. The list must not be empty.
    /// </summary>
    public static T ChooseByRandom<T>(List<ProportionValue<T>> values)
    {
        double roll = UnityEngine.Random.Range(0f, (float)values.Sum(x => x.Proportion));

        foreach (var item in values)
        {
            if (roll < item.Proportion)
            {
                return item.Value;
            }
            roll -= item.Proportion;
        }

        // Reached only when the roll lands exactly on the total.
        return values.Last(x => x.Proportion > 0).Value;
    }
}
