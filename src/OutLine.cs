using UnityEngine;

/// <summary>
/// A sprite's outline highlight (IceCar shows the drop target with it). Nothing is drawn here:
/// width keeps the outline width, 0 meaning none.
/// </summary>
public class OutLine : MonoBehaviour
{
    public float width { get; private set; }

    public void OnChangeByValue(float width)
    {
        this.width = width;
    }
}
