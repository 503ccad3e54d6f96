/// <summary>
/// Which end a reward cut-off border marks: Min left, Max right.
/// </summary>
public enum CutOffBorder
{
    Min,
    Max
}
