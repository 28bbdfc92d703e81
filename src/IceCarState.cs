/// <summary>
/// The ice cream steps in play order.
/// </summary>
public enum IceCarState
{
    step0,
    step1IceCream,
    step2Jam,
    step3Fruit,
    step4K,
    step5Flag,
    stepEnd
}
