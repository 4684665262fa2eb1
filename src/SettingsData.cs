/*
 * Serializable holder for the on-screen control layout and sound preferences that SaveManager
 * persists and SettingsScreen reads and writes. Positions are stored as separate floats and
 * converted to and from vectors by the paired methods. The initial values act as defaults whenever
 * no settings were stored.
 */
using UnityEngine;
[System.Serializable]
public class SettingsData
{
    /// <summary>
    /// Left at 0, matching the X of SettingsScreen's default cross key position (0, -695).
    /// </summary>
    public float crossKeyX; // 十字キーのX座標
    public float crossKeySize = 0.8f;   // 十字キーのサイズ(デフォルト)
    public float crossKeyY = -695f;  // 十字キーのY座標

    public float checkButtonSize = 0.8f;    // Yボタンのサイズ(デフォルト)
    public float checkButtonX = 280f; // Yボタンのx座標
    public float checkButtonY = -455f;  // YボタンのY座標

    public float runButtonSize = 0.8f;    // Bボタンのサイズ(デフォルト)
    public float runButtonX = -400f;  // Bボタンのx座標
    public float runButtonY = -815f;  // BボタンのY座標

    public float menuButtonSize = 0.8f;    // メニューボタンのサイズ(デフォルト)
    public float menuButtonX = 445f;  // メニューボタンのx座標
    public float menuButtonY = -870f;  // メニューボタンのY座標

    // サウンド設定
    public bool isBGM = true; // BGMのON、OFF
    public bool isSE = true;  // SEのON、OFF
    public bool isVibrate = true;  // 振動のON、OFF
    /// <summary>
    /// Applied to the settings slider on load; Reset puts it back to 0.5.
    /// </summary>
    public float sliderValue = 0.5f;  // 音量のスライダー

    // Vector3にして渡す
    public Vector3 GetCrossKeyPosition()
    {
        // z is always 0, because only x and y are stored.
        return new Vector3(crossKeyX, crossKeyY, 0f);
    }

    // Vector2をfloatに分けて保存
    public void SetCrossKeyPosition(Vector2 position)
    {
        // Callers pass a transform's localPosition, which converts implicitly to Vector2 and drops
        // z.
        crossKeyX = position.x;
        crossKeyY = position.y;
    }

    // Vector3にして渡す
    public Vector3 GetCheckButtonPosition()
    {
        return new Vector3(checkButtonX, checkButtonY, 0f);
    }

    // Vector2をfloatに分けて保存
    public void SetCheckButtonPosition(Vector2 position)
    {
        checkButtonX = position.x;
        checkButtonY = position.y;
    }

    // Vector3にして渡す
    public Vector3 GetRunButtonPosition()
    {
        return new Vector3(runButtonX, runButtonY, 0f);
    }

    // Vector2をfloatに分けて保存
    public void SetRunButtonPosition(Vector2 position)
    {
        runButtonX = position.x;
        runButtonY = position.y;
    }

    // Vector3にして渡す
    public Vector3 GetMenuButtonPosition()
    {
        return new Vector3(menuButtonX, menuButtonY, 0f);
    }

    // Vector2をfloatに分けて保存
    public void SetMenuButtonPosition(Vector2 position)
    {
        menuButtonX = position.x;
        menuButtonY = position.y;
    }
}
