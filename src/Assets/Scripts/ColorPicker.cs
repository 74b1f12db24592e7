/*
 * Keeps one current color, shows it in a swatch and as a #RRGGBB code, and lets the user type a
 * new code. When the input's editing ends, a valid code is stored, shown and reported through the
 * registered callback. An invalid code only redraws the stored color. SetColor just stores the
 * value, so callers call ApplyColor to update the display.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニフォームの自由色を選ぶカラーピッカー。
/// カラーコード（#RRGGBB）で色を指定し、確定すると登録したコールバックを呼ぶ。
/// </summary>
public class ColorPicker : MonoBehaviour
{
    /// <summary>
    /// 選択中の色の見本
    /// </summary>
    [SerializeField]
    private Image colorImage;
    /// <summary>
    /// カラーコード入力欄
    /// </summary>
    [SerializeField]
    private InputField colorCodeInput;

    private Color color = Color.white;
    private Action colorApplyCallback;

    void Awake()
    {
        // The listener is added in Awake, so colorCodeInput must be assigned in the inspector
        // before the object wakes.
        colorCodeInput.onEndEdit.AddListener(OnColorCodeEndEdit);
    }

    /// <summary>
    /// 色を設定する（表示への反映はApplyColor）
    /// </summary>
    public void SetColor(Color color)
    {
        this.color = color;
    }

    /// <summary>
    /// 現在の色を返す
    /// </summary>
    public Color GetColor()
    {
        return color;
    }

    /// <summary>
    /// 現在の色を見本とカラーコード欄に反映する
    /// </summary>
    public void ApplyColor()
    {
        colorImage.color = color;
        // Setting text here does not end an edit, so OnColorCodeEndEdit is not re-entered from
        // this line.
        colorCodeInput.text = ToColorCode(color);
    }

    /// <summary>
    /// 利用者が色を確定した時に呼ぶ処理を登録する
    /// </summary>
    public void SetColorApplyCallback(Action callback)
    {
        colorApplyCallback = callback;
    }

    /// <summary>
    /// カラーコード入力確定時。正しいコードなら色を確定し、不正なら元の色に戻す
    /// </summary>
    public void OnColorCodeEndEdit(string code)
    {
        Color newColor;
        if (!TryParseColorCode(code, out newColor))
        {
            // An unparsable code puts the stored color's code back into the field and skips the
            // callback.
            ApplyColor();
            return;
        }
        SetColor(newColor);
        ApplyColor();
        colorApplyCallback?.Invoke();
    }

    private static string ToColorCode(Color c)
    {
        return "#" + ToHex(c.r) + ToHex(c.g) + ToHex(c.b);
    }

    private static string ToHex(float value)
    {
        // The channel is scaled to 0..255, rounded and clamped before formatting: 1.0 gives 255,
        // written "FF"; values beyond 0..1 clamp to "00" or "FF".
        return Mathf.Clamp(Mathf.RoundToInt(value * 255f), 0, 255).ToString("X2");
    }

    private static bool TryParseColorCode(string code, out Color result)
    {
        result = Color.white;
        if (code == null)
        {
            return false;
        }
        // Surrounding spaces and any leading '#' are removed, so " #FF8000 " becomes "FF8000".
        // Exactly six hex digits are required, and a "0x" prefix is not accepted by HexNumber.
        string hex = code.Trim().TrimStart('#');
        int rgb;
        if (hex.Length != 6 || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
        {
            return false;
        }
        // From 0xFF8000 this gives r 255, g 128, b 0 with alpha 255, which the implicit
        // Color32-to-Color conversion turns into 1, about 0.5 and 0.
        result = new Color32((byte)((rgb >> 16) & 0xFF), (byte)((rgb >> 8) & 0xFF), (byte)(rgb & 0xFF), 255);
        return true;
    }
}
