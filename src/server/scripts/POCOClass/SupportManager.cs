/// <summary>
/// Extends Manager with one extra field, an image string exposed as Image.
/// </summary>
public class SupportManager : Manager{
    private string image;

    public string Image { get { return image; } set { image = value; } }
}
