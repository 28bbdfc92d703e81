/// <summary>
/// The sand castle steps in play order. preLoad (0) is the state before the game starts.
/// </summary>
public enum SandCastaleState
{
    preLoad,
    pileBottomSand,
    pileTopSand,
    decorate,
    finish
}
