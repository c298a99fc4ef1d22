using UnityEngine;

/// <summary>
/// 跳过按钮: the skip button of the flashback battle; s_isSKip is set when the online config's
/// GuideBattle style lets the player skip it.
/// </summary>
public class SkipButton : MonoBehaviour
{
    public static bool s_isSKip;
}
