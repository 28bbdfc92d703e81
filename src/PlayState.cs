/// <summary>
/// The beach play spots: partN once the camera is at spot N, partNEnd once the baby is there,
/// partOld back at the overview.
/// </summary>
public enum PlayState
{
    partCur,
    part1,
    part1End,
    part2,
    part2End,
    part3,
    part3End,
    partOld
}
