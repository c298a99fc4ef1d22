using UnityEngine;

/// <summary>
/// 强化室: the strengthen room screen; s_isStrengthenAnimation asks it to play its entry animation.
/// </summary>
public class StrengthenMainInterface : MonoBehaviour
{
    public static bool s_isStrengthenAnimation;
}
