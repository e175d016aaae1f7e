using UnityEngine;

/// <summary>
/// 数组扩展
/// </summary>
public static class ArrayExtensions
{
    /// <summary>
    /// 随机取一个与 exceptIndex 不同的下标；数组只有一个元素时返回 0
    /// </summary>
    public static int GenerateRandom<T>(this T[] array, int exceptIndex)
    {
        if (array.Length <= 1)
        {
            return 0;
        }

        // 在其余 Length - 1 个下标中取一个，跳过 exceptIndex
        int index = Random.Range(0, array.Length - 1);
        if (index >= exceptIndex)
        {
            index++;
        }
        return index;
    }
}
