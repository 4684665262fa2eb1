/*
 * Holds one public static, writable string, readable without any instance.
 */
using UnityEngine;

public class TitleMenu : MonoBehaviour
{
    // ストアのアドレスの末尾につくパッケージ名
    public static string packageName = "roomescape";
}
