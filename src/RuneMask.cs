/// <summary>
/// 符文筛选: which runes RuneDataBase.GetRunes answers.
/// </summary>
public enum RuneMask
{
    RUNE_MASK_ALL
}
