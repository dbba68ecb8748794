using System;
using UnityEngine;

/// <summary>
/// Counts the material parts as the composition animation takes them in; _onPartsCountCheck gets
/// the count each time.
/// </summary>
public class Parts_count_t : MonoBehaviour
{
    public Action<int> _onPartsCountCheck;
}
