/*
 * Describes a team uniform as two team colors, a base color, a design and, per part, a choice of
 * black or either team color, and turns that into Unity textures. InitTexture must be awaited
 * before GetUniformTexture or GetCapTexture, which only return the stored results and stay null
 * until then. Part colors reach TextureChanger as System.Drawing colors through
 * GetColorSystemFromColorOption.
 */
using UnityEngine;
using System.Threading.Tasks;

public class Uniform{
    public enum Design { None, Stripe, Shoulder };
    public enum ColorOption { Black, Color1, Color2 };

    private Color color1;
    private Color color2;
    private Design baseDesign;
    private Color colorBase;
    private ColorOption colorCap;
    private ColorOption colorBrim;
    private ColorOption colorPattern;
    private ColorOption colorUnder;
    private ColorOption colorSox;
    private string logo;
    private ColorOption colorLogo;

    public Color Color1{get{ return color1; } set{ color1 = value; }}
    public Color Color2{get{ return color2; } set{ color2 = value; }}
    public Design BaseDesign { get { return baseDesign; } set { baseDesign = value; } }
    public Color ColorBase { get { return colorBase; } set { colorBase = value; } }
    public string Logo { get { return logo; } set { logo = value; } }
    public ColorOption ColorLogo { get { return colorLogo; } set { colorLogo = value; } }
    public ColorOption ColorPattern { get { return colorPattern; } set { colorPattern = value; } }
    public ColorOption ColorUnder { get { return colorUnder; } set { colorUnder = value; } }
    public ColorOption ColorSox{get{ return colorSox; } set{ colorSox = value; }}
    public ColorOption ColorCap { get { return colorCap; } set { colorCap = value; } }
    public ColorOption ColorBrim { get { return colorBrim; } set { colorBrim = value; } }
    private Texture2D loadUniformTexture;
    private Texture2D loadCapTexture;

    public async Task<bool> InitTexture()
    {
        // The cap texture is requested only after the uniform texture has been received, so
        // InitTexture completes after both.
        loadUniformTexture = await TextureChanger.Instance.GetUniformTexture(
            null,
            BaseDesign,
            Color1,
            Color2,
            UnityColorToColorSystem(ColorBase),
            GetColorSystemFromColorOption(ColorPattern),
            GetColorSystemFromColorOption(ColorUnder),
            GetColorSystemFromColorOption(ColorSox),
            GetColorSystemFromColorOption(ColorLogo),
            Logo
        );
        loadCapTexture = await TextureChanger.Instance.GetCapTexture(null, GetColorSystemFromColorOption(ColorCap), GetColorSystemFromColorOption(ColorBrim));
        return true;
    }

    /// <summary>
    /// Scales Unity's 0 to 1 channels to 0 to 255 by truncation and forces full opacity, ignoring
    /// the source alpha; r = 0.5 gives (int)127.5 = 127.
    /// </summary>
    public static System.Drawing.Color UnityColorToColorSystem(Color color)
    {
        return System.Drawing.Color.FromArgb(255, (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
    }

    /// <summary>
    /// Color1 and Color2 resolve to the current team colors at call time and Black is fixed; White
    /// is returned only for values outside the three defined options.
    /// </summary>
    private System.Drawing.Color GetColorSystemFromColorOption(ColorOption colorOption)
    {
        switch (colorOption)
        {
            case ColorOption.Color1:
                return UnityColorToColorSystem(Color1);
            case ColorOption.Color2:
                return UnityColorToColorSystem(Color2);
            case ColorOption.Black:
                return System.Drawing.Color.Black;
            default:
                return System.Drawing.Color.White;
        }
    }

    public Texture2D GetUniformTexture()
    {
        return loadUniformTexture;
    }

    public Texture2D GetCapTexture()
    {
        return loadCapTexture;
    }

}
