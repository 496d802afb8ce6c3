/*
 * Gives read access to a food's data object, such as its satiety.
 */
using Assets.BelnoFen.Scripts.DataObjects;

namespace Assets.BelnoFen.Scripts.Interfaces
{
    public interface IFoodModel
    {
        FoodDataObject AbstractFoodDataObject { get; }
    }
}
